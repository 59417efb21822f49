/*
 * Runs the example scenes for movie textures, the intent plugin, thumbnails, loading an image from
 * a URL and conversion reporting. Each scene is driven by clicking named GUI buttons with
 * Engine.click and checked through Engine.gui text, MediaPlayerCtrl state or plugin counters. The
 * movie manager singleton and static finder path are reset in finally blocks so that they do not
 * carry into other tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Plugin = com.elravex.intentplugin.IntentPlugin;

public class TestSceneTests
{
	/// <summary>
	/// Finds the one player whose file name is the given path. It throws if there is none or there
	/// are several.
	/// </summary>
	static MediaPlayerCtrl player(string path) => UnityEngine.Object.FindObjectsOfType<MediaPlayerCtrl>().Single(p => p.m_strFileName == path);

	static void clear_movies()
	{
		// Calls the manager's on_destroy first and then clears its instance field. The next
		// get_instance therefore builds a manager with no loaded movies.
		EasyMovieTextureManager.get_instance().on_destroy();
		Host.reset(typeof(EasyMovieTextureManager));
	}

	[Fact]
	public void load_preloads_waits_stands_by_and_plays_the_next_levels()
	{
		clear_movies();
		try {
			Host.start("EasyMovieTextureLoad");
			Host.frames(3);
			Assert.Equal("EasyMovieTexturePlay1", Engine.scene);
			Host.frames(1);
			foreach (string clip in new[] { "Helicopter.mp4", "MerlinIntro.mp4", "Home.mp4" })
				Assert.Contains(clip + " : False -> STOPPED ", Engine.gui);
			Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, GameObject.Find("Sphere").GetComponent<MediaPlayerCtrl>().m_CurrentState);
			Host.frames(200);
			Assert.Equal("EasyMovieTextureControl", Engine.scene);

			clear_movies();
			// missing.mp4 is queued on the fresh manager before the load scene starts. The scene
			// then stays put and shows that clip in the ERROR state.
			EasyMovieTextureManager.get_instance().load("missing.mp4");
			Host.start("EasyMovieTextureLoad");
			Host.frames(10);
			Assert.Equal("EasyMovieTextureLoad", Engine.scene);
			Assert.Contains("missing.mp4 : True -> ERROR ", Engine.gui);
		} finally {
			clear_movies();
		}
	}

	[Fact]
	public void control_steps_by_a_tenth_and_pauses_and_resumes()
	{
		Host.start("EasyMovieTextureControl");
		Host.frames(2);
		MediaPlayerCtrl control = GameObject.Find("Plane").GetComponent<MediaPlayerCtrl>();
		Assert.Equal("Home.mp4", control.m_strFileName);
		Assert.Equal(new Vector3(1.6f, 0, 0.9f), control.transform.localScale);
		// Integer division gives the step. For example, a 12345 duration gives 1234. Forward must
		// move the position by the step plus up to 20 more for play during the frame, and Rewind
		// by the step less up to 20.
		int tenth = control.GetDuration() / 10, position = control.GetSeekPosition();
		Engine.click("Foward");
		Host.frames(1);
		Assert.InRange(control.GetSeekPosition() - position, tenth, tenth + 20);
		position = control.GetSeekPosition();
		Engine.click("Rewind");
		Host.frames(1);
		Assert.InRange(position - control.GetSeekPosition(), tenth - 20, tenth);
		Engine.click("Pause/Play");
		Host.frames(1);
		position = control.GetSeekPosition();
		Host.frames(5);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, control.m_CurrentState);
		// While paused the position does not move over five frames.
		Assert.Equal(position, control.GetSeekPosition());
		Engine.click("Pause/Play");
		Host.frames(2);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, control.m_CurrentState);
	}

	[Fact]
	public void finder_enters_folders_goes_up_and_plays_a_file_until_finish()
	{
		string folder = Directory.CreateTempSubdirectory("finder").FullName, clip = Path.Combine(folder, "films", "clip.mp4");
		Directory.CreateDirectory(Path.GetDirectoryName(clip));
		File.Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/Helicopter.mp4"), clip);
		// The finder starts in this static path. It is cleared in finally so that other finder
		// scenes are not sent into a temp folder.
		ex.file_finder.current_path = folder;
		try {
			Host.start("EasyMovieTextureFinder");
			Host.frames(1);
			Assert.Contains("[films]", Engine.gui);
			Engine.click("films");
			Host.frames(2);
			Assert.Contains("[clip.mp4]", Engine.gui);
			Engine.click("clip.mp4");
			Host.frames(2);
			Engine.click("clip.mp4");
			Host.frames(2);
			Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player("file://" + clip).m_CurrentState);
			Engine.click("..");
			Host.frames(2);
			Assert.Contains("[films]", Engine.gui);
			Engine.click("finish");
			Host.frames(1);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<MediaPlayerCtrl>());
		} finally {
			ex.file_finder.current_path = string.Empty;
		}
	}

	[Fact]
	public void intent_plugin_scenes_change_the_volume_show_the_path_and_open_the_gallery()
	{
		Host.start("IntentPluginTest");
		Host.frames(1);
		int volume = Plugin.volume;
		Engine.click("Raise");
		Host.frames(1);
		Assert.Equal(volume + 1, Plugin.volume);
		Engine.click("Lower");
		Host.frames(1);
		Engine.click("Lower");
		Host.frames(1);
		// One raise and two lowers leave the volume one below where it started.
		Assert.Equal(volume - 1, Plugin.volume);

		Plugin.set_path("/sdcard/Movies/opened.mp4");
		Host.start("IntentPluginTestGallery");
		Host.frames(1);
		int opened = Plugin.gallery_open_count;
		Engine.click("/sdcard/Movies/opened.mp4");
		Host.frames(1);
		Assert.Equal(opened + 1, Plugin.gallery_open_count);
		// The path is cleared so that later gallery scenes do not show this file.
		Plugin.set_path("");
	}

	[Fact]
	public void a_thumbnail_comes_by_message_then_from_the_file_and_cache()
	{
		Host.start("IntentPluginTest");
		// The object's name is where the plugin's thumbnail messages are sent, so it receives the
		// result.
		VideoThumbnailRawImage thumbnails = new GameObject("onPostExecute").AddComponent<VideoThumbnailRawImage>();
		RawImage first = new GameObject("first").AddComponent<RawImage>(), second = new GameObject("second").AddComponent<RawImage>();
		thumbnails.load_thumbnail("/sdcard/film.mp4", first.gameObject, null);
		Assert.Null(first.texture);
		Host.frames(1);
		// The first load fills the texture only after a frame. Then no "async_receiver" object
		// remains.
		Assert.Equal(1, first.texture.width);
		Assert.Null(GameObject.Find("async_receiver"));
		thumbnails.load_thumbnail("/sdcard/film.mp4", second.gameObject, null);
		Assert.Equal(1, second.texture.width); // at once: a load from the file would wait a frame
		second.texture = null;
		// The path is the cache file for this video, with each '/' in the source path written as
		// '_'. A direct request therefore only rewrites that file.
		IntentPlugin.get_instance().create_and_save_thumbnail("/sdcard/film.mp4", file_io_unity.get_instance().get_unity_path("thumbnails/_sdcard_film.mp4.png"));
		Host.frames(1);
		Assert.Null(second.texture); // a plain request calls back no finished receiver
	}

	[Fact]
	public void an_image_from_a_url_goes_on_the_raw_image()
	{
		Host.start("IntentPluginTest");
		string png = Path.Combine(Application.persistentDataPath, "image.png");
		// 3x2: red, green, blue over white, black, yellow.
		File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAFElEQVR42mP4z8DAAMH//4Pp/wwAScoH+SAeZEAAAAAASUVORK5CYII="));
		RawImage image = new GameObject("image").AddComponent<RawImage>();
		image.load_from_url("file://" + png);
		Host.frames(2);
		Texture2D texture = (Texture2D)image.texture;
		Assert.Equal((3, 2, new Color(1, 0, 0), Color.white), (texture.width, texture.height, texture.GetPixel(0, 1), texture.GetPixel(0, 0)));
		// The loader component removes itself once the texture is on the image.
		Assert.Null(image.GetComponent<RawImageLoadFromUrl>());
	}

	[Fact]
	public void a_conversion_reaches_the_reporter_with_the_application_context()
	{
		GoogleConversionTrackingUtils.report_with_conversion_id("941", "purchase", "1.00", true);
		var report = com.google.ads.conversiontracking.AdWordsConversionReporter.reports.Last();
		// The reporter is given the application context of the current activity, not the activity
		// itself.
		Assert.Same(com.unity3d.player.UnityPlayer.currentActivity.getApplicationContext(), report.context);
		Assert.Equal(("941", "purchase", "1.00", true), (report.conversion_id, report.label, report.value, report.repeatable));
	}
}
