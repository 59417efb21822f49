/*
 * Gaze-driven focus tests. aim turns the simulated head towards an object, and panorama opens the
 * cinema on scene level 2. Frames are then counted while a button is gazed at or left, checking
 * how overlay_visibility fills and drains, when links and hotspots fire, how hotspot text and
 * images fade, and when the reticle shows.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FocusTests
{
	// Turns the head so that the centre of the view is on the object.
	internal static void aim(GameObject target)
	{
		Vector3 p = target.transform.position;
		// Yaw is atan2(x, z) and pitch is minus asin(y / distance); an object at (10, 0, 10) gives
		// a yaw of 45 and a pitch of 0.
		Host.look(Mathf.Atan2(p.x, p.z) * Mathf.Rad2Deg, -Mathf.Asin(p.y / p.magnitude) * Mathf.Rad2Deg);
	}

	// The cinema showing the lobby panorama (scene level 2).
	internal static Core panorama()
	{
		Host.start("vrplayer_cinema");
		Core core = Core.get_instance();
		core.active_vrplayer_scene_level_id = 2;
		core.active_movie_path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets/Helicopter.mp4");
		Host.frames(2);
		return core;
	}

	internal static GameObject button(string prefab) =>
		Object.FindObjectsOfType<FocusButtonBehaviour>().Single(b => b.gameObject.name == prefab + "(Clone)").gameObject;

	internal static GameObject labelled(string text) =>
		Object.FindObjectsOfType<Text>().Single(t => t.text == text).transform.parent.gameObject;

	[Fact]
	public void a_link_fills_while_gazed_and_fires_after_its_duration()
	{
		Core core = panorama();
		aim(button("FocusButtonVrplayerLink"));
		// Filling adds about 0.025 per frame, so 60 frames give about 1.5.
		Host.frames(60);
		Assert.InRange(core.overlay_visibility, 1.45f, 1.55f);
		Host.look(180, 0);
		Host.frames(30);
		// Looking away drains at the same rate: 30 frames take 0.75 off.
		Assert.InRange(core.overlay_visibility, 0.7f, 0.8f);
		Host.frames(60);
		// Draining stops at zero, and a partly filled link has not fired, so the level is still 2.
		Assert.Equal(0, core.overlay_visibility);
		Assert.Equal(2, core.active_vrplayer_scene_level_id);
		aim(button("FocusButtonVrplayerLink"));
		Host.frames(119);
		Assert.Equal(2, core.active_vrplayer_scene_level_id);
		Host.frames(2);
		// A fresh gaze fires only after about 120 frames: 119 frames are not enough, and 121 move
		// to level 3.
		Assert.Equal(3, core.active_vrplayer_scene_level_id);
	}

	[Fact]
	public void a_hotspot_fires_again_when_the_gaze_returns_and_a_plain_button_does_not()
	{
		Core core = panorama();
		for (int i = 0; i < 2; i++) {
			core.hotspot_text = "";
			aim(button("FocusButtonVrplayerHotspot"));
			// While the gaze stays, the hotspot fires once and does not fire again in the next 130
			// frames; after the gaze leaves and returns, the loop fires it a second time.
			Host.frames(125);
			Assert.Equal("A fountain from 1910", core.hotspot_text);
			core.hotspot_text = "";
			Host.frames(130);
			Assert.Equal("", core.hotspot_text);
			Host.look(180, 0);
			Host.frames(130);
		}

		Host.cinema();
		com.elravex.intentplugin.IntentPlugin.volume = 7;
		for (int i = 0; i < 2; i++) {
			aim(labelled("Volume +"));
			Host.frames(250);
			Host.look(180, 0);
			Host.frames(130);
		}
		// A plain button fires only once over two gazes of 250 frames, so the volume goes from 7
		// to 8 only.
		Assert.Equal(8, com.elravex.intentplugin.IntentPlugin.volume);
	}

	[Fact]
	public void a_gazed_hotspot_shows_its_text_and_image_until_the_gaze_has_left()
	{
		Core core = panorama();
		core.english = false;
		aim(button("FocusButtonVrplayerHotspot"));
		Host.frames(125);
		Text text = Host.find<Text>("HotspotText");
		RawImage image = Host.find<RawImage>("HotspotImage");
		Assert.Equal(core.hotspot_text, text.text);
		// With english off the hotspot text holds characters at or above U+0600, the start of the
		// Arabic block.
		Assert.Contains(text.text, c => c >= '\u0600'); // Arabic
		Assert.Equal((1f, 1f), (text.color.a, image.color.a));
		Assert.Equal("fountain", image.texture.name);
		Host.look(0, -90);
		Host.frames(60);
		// About 60 frames after the gaze leaves, text and image are at half alpha; 65 more frames
		// clear both.
		Assert.InRange(text.color.a, 0.4f, 0.6f);
		Host.frames(65);
		Assert.Equal("", text.text);
		Assert.Null(image.texture);
	}

	[Fact]
	public void the_reticle_hides_while_the_screen_has_focus()
	{
		Host.cinema();
		Renderer reticle = Host.find<Renderer>("focus");
		Host.frames(1);
		// The screen lies straight ahead, so the initial gaze hides the reticle and turning around
		// shows it.
		Assert.False(reticle.enabled);
		Host.look(180, 0);
		Host.frames(2);
		Assert.True(reticle.enabled);
		Host.look(0, 0);
		Host.frames(2);
		Assert.False(reticle.enabled);
	}
}
