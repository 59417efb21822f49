/*
 * Checks on the home and feedback scenes and on what they report outward. Rollbar items, analytics
 * hits and feedback requests are read back from a local recording server as JSON; Parse rows are
 * queried directly; and the ad banner and Core's fields are read in-process.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HomeTests
{
	[Fact]
	public void home_resets_the_settings_stops_the_music_starts_rollbar_and_shows_the_banner()
	{
		// Rollbar and the banner are cleared first, so the assertions see the ones the home scene
		// creates.
		Host.reset(typeof(Rollbar));
		GoogleAdUtils.banner = null;
		Host.start("vrplayer_home");
		Core core = Core.get_instance();
		core.active_player_mode = VRUtils.VRType.TopBottom180;
		core.finder_mode = true;
		core.active_category.page = 3;
		core.active_vrplayer_scene_level_id = 2;
		// The music object is reused if an earlier test left it behind.
		GameObject music = GameObject.Find("music") ?? new GameObject("music");
		Object.DontDestroyOnLoad(music);
		AudioSource source = music.GetComponent<AudioSource>() ?? music.AddComponent<AudioSource>();
		source.clip = new AudioClip();
		source.Play();
		Host.frames(1);

		// Home puts back the defaults that the test changed just before: Single mode, finder off,
		// page 0 and level 1.
		Assert.Equal(VRUtils.VRType.Single, core.active_player_mode);
		Assert.False(core.finder_mode);
		Assert.Equal(0, core.active_category.page);
		Assert.Equal(1, core.active_vrplayer_scene_level_id);
		Assert.False(source.isPlaying);

		Rollbar.get_instance().report_message("home", "debug");
		JsonNode item = recorded().Last()["body"];
		Assert.Equal(Settings.get("rollbar_access_token"), (string)item["access_token"]);
		Assert.Equal(Settings.get("rollbar_environment"), (string)item["data"]["environment"]);

		Assert.Equal(Settings.get("ad_unit_id"), GoogleAdUtils.banner.ad_unit_id);
		Assert.NotNull(GoogleAdUtils.banner.request);
		// A failed ad load is logged, but the banner is still shown until another scene is opened.
		Assert.Contains("GoogleAdUtils: ad failed to load: No fill", Debug.lines);
		Assert.True(GoogleAdUtils.banner.visible);
		Router.get_instance().nagivate("vrplayer_feedback");
		Host.frames(1);
		Assert.False(GoogleAdUtils.banner.visible);
	}

	[Fact]
	public void feedback_goes_to_parse_and_rollbar_and_is_shown_after_a_second()
	{
		Host.start("parse_init");
		Host.frames(1);
		Host.start("vrplayer_home");
		Host.frames(1);
		Router.get_instance().nagivate("vrplayer_feedback");
		Host.frames(2);
		int before = recorded().Length;
		// Sending with no text leaves the scene as it is: no loading indicator appears and the
		// send button remains.
		EventManager.get_instance().execute("on_feedback_send");
		Host.seconds(1.2f);
		Assert.Equal("vrplayer_feedback", Engine.scene);
		Assert.Null(GameObject.Find("loading"));
		Assert.NotNull(GameObject.Find("on_feedback_send"));

		string text = "feedback " + Guid.NewGuid();
		Host.find<Text>("feedback_text").text = text;
		EventManager.get_instance().execute("on_feedback_send");
		Assert.NotNull(GameObject.Find("loading"));
		Assert.Null(GameObject.Find("on_feedback_send"));
		// Apart from /collect requests, the only new record is the Rollbar item, at level info,
		// carrying the message.
		JsonNode data = recorded().Skip(before).Single(r => (string)r["path"] != "/collect")["body"]["data"];
		Assert.Equal("info", (string)data["level"]);
		Assert.Equal(text, (string)data["body"]["message"]["body"]);
		ParseObject row = null;
		Host.until(() => (row = ParseObject.GetQuery("Feedback").WhereEqualTo("message", text).FindAsync().Result.SingleOrDefault()) != null);
		// The Feedback row points to this device's installation and starts with fixed set to
		// false.
		Assert.Equal(ParseInstallation.CurrentInstallation.ObjectId, row.Get<ParseObject>("installation").ObjectId);
		Assert.False(row.Get<bool>("fixed"));

		// The result page appears only after about a second: it has not appeared at 0.8 s but has
		// by 1.1 s.
		Host.seconds(0.8f);
		Assert.Equal("vrplayer_feedback", Engine.scene);
		Host.seconds(0.3f);
		Assert.Equal(text, Host.find<Text>("feedback_result_text").text);
	}

	[Fact]
	public void analytics_get_a_screen_view_for_events_but_not_starts_and_file_objects()
	{
		Host.start("vrplayer_home");
		int before = recorded().Length;
		EventManager.get_instance().execute("on_play");
		EventManager.get_instance().execute("parse_auth_start");
		EventManager.get_instance().execute("on_file_object");
		// Of the three events, only on_play is reported, as a single screenview hit named after
		// the event.
		JsonNode hit = recorded().Skip(before).Single()["body"];
		Assert.Equal(new[] { "screenview", "on_play", Settings.get("analytics_tracking_id") }, new[] { "t", "cd", "tid" }.Select(key => (string)hit[key]));
	}

	/// <summary>
	/// Everything the recording server has received so far, oldest first; tests count it beforehand
	/// to isolate new records.
	/// </summary>
	static JsonNode[] recorded() =>
		JsonNode.Parse(new HttpClient().GetStringAsync("http://127.0.0.1:1337/recorded").Result).AsArray().ToArray();
}
