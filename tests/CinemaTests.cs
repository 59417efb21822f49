/*
 * End-to-end checks of the cinema scene. They build small MP4 files with chosen length and size,
 * plus optional SRT subtitles, and load them with Host. They then drive the scene through
 * EventManager events, simulated gaze and elapsed frames or seconds. Finally they assert on the
 * screen objects, the MediaPlayerCtrl state, the subtitle text, the head-log objects read back
 * from S3, and the Movie rows in Parse.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Plugin = com.elravex.intentplugin.IntentPlugin;

public class CinemaTests
{
	/// <summary>
	/// Three cues: "first" from 0 to 1 s, "second" from 1 to 2 s, nothing from 2 to 3 s, then
	/// "third" over two lines from 3 to 4.5 s; the tests step through these boundaries.
	/// </summary>
	const string srt = "1\n00:00:00,000 --> 00:00:01,000\nfirst\n\n2\n00:00:01,000 --> 00:00:02,000\nsecond\n\n3\n00:00:03,000 --> 00:00:04,500\nthird\ntwo lines\n";

	[Fact]
	public void a_film_plays_on_two_screens_in_each_mode()
	{
		Host.cinema(film(6000));
		// Each step is "event|left screen prefab|right screen prefab"; the first has no event and
		// checks the mode the cinema opens in.
		foreach (string step in new[] { "|screen_single|screen_single", "on_to_left_right|screen_left|screen_right", "on_to_top_bottom|screen_top|screen_bottom",
			"on_to_180|half_sphere_top|half_sphere_bottom", "on_to_single|half_sphere|half_sphere", "on_to_360|sphere|sphere" }) {
			string[] parts = step.Split('|');
			if (parts[0] != "") { EventManager.get_instance().execute(parts[0]); Host.frames(3); }
			// Focus buttons also hang under root, so they are filtered out to leave exactly the
			// two eye screens in order.
			Transform[] screens = GameObject.Find("root").transform.Cast<Transform>().Where(t => !t.gameObject.name.StartsWith("FocusButton")).ToArray();
			Assert.Equal(new[] { parts[1] + "(Clone)", parts[2] + "(Clone)" }, screens.Select(s => s.gameObject.name));
			Assert.Equal(new[] { CardboardEye.left_eye_layer_id, CardboardEye.right_eye_layer_id }, screens.Select(s => s.gameObject.layer));
			Assert.Same(screens[0].GetComponent<Renderer>().material, screens[1].GetComponent<Renderer>().material);
			bool flat = parts[1].StartsWith("screen");
			foreach (Transform screen in screens) {
				// Flat screens are 15 wide and 15 * 9 / 16 = 8.4375 high (16:9), 500 ahead and
				// turned 180 degrees; curved ones are 60 across and centred on the viewer.
				near(flat ? new Vector3(15, 15 * 9f / 16, 15) : new Vector3(60, 60, 60), screen.localScale);
				near(flat ? new Vector3(0, 0, 500) : Vector3.zero, screen.position);
				near(flat ? Quaternion.Euler(0, 180, 0) : Quaternion.identity, screen.rotation);
			}
			MediaPlayerCtrl player = screens[0].GetComponent<MediaPlayerCtrl>();
			Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.m_CurrentState);
			Assert.Equal(6000, player.GetDuration());
		}

		Host.start("parse_init"); // the backend, where each film is recorded
		Host.frames(1);
		int logged = Debug.lines.Count; // a sticky screen that starts curved has no focus to follow
		Host.start("vrplayer_cinema");
		Core.get_instance().use_sticky_screen = true;
		Core.get_instance().active_player_mode = VRUtils.VRType.TopBottom180;
		Core.get_instance().active_movie_path = film(6000);
		Host.frames(3);
		Assert.DoesNotContain(Debug.lines.Skip(logged), l => l.Contains("Exception"));
	}

	[Fact]
	public void the_controls_drive_the_player_the_seat_the_rig_and_the_root()
	{
		Host.cinema(film(10000, srt));
		EventManager events = EventManager.get_instance();
		MediaPlayerCtrl player = Object.FindObjectsOfType<MediaPlayerCtrl>().Single();
		Text subtitle = Host.find<Text>("SubtitleText");
		events.execute("on_play");
		// The forward step is measured from wherever playback is now rather than from zero.
		int at = player.GetSeekPosition();
		events.execute("on_forward");
		Host.frames(3);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.m_CurrentState);
		// The forward step is one second, and it leaves the player paused; at about 0 s plus 1000
		// ms the position lands in the second cue.
		Assert.Equal(at + 1000, player.GetSeekPosition());
		Assert.Equal("second\n", subtitle.text);
		events.execute("on_rewind");
		Host.frames(1);
		Assert.Equal(at, player.GetSeekPosition());
		Assert.Equal("first\n", subtitle.text);
		events.execute("on_play");
		Host.frames(1);
		Assert.True(player.GetSeekPosition() > at);

		// Volume starts at 7; one raise gives 8 and two lowers give 6, all inside the plug-in's 0
		// to 15 range.
		Plugin.volume = 7;
		events.execute("on_volume_raise");
		Assert.Equal(8, Plugin.volume);
		events.execute("on_volume_lower");
		events.execute("on_volume_lower");
		Assert.Equal(6, Plugin.volume);

		Transform camera = Camera.main.transform, rig = GameObject.Find("CardboardMain").transform, root = GameObject.Find("root").transform;
		// Each seat step moves the camera by 50, so forward then up gives (0, 50, 50) and back
		// then down returns to the origin.
		events.execute("on_seat_foward");
		events.execute("on_seat_up");
		near(new Vector3(0, 50, 50), camera.localPosition);
		events.execute("on_seat_back");
		events.execute("on_seat_down");
		near(Vector3.zero, camera.localPosition);
		// Screen moves turn the whole rig by 15 degrees per step, about y for left and right and
		// about x for up and down, and opposite steps cancel.
		events.execute("on_screen_left");
		near(Quaternion.Euler(0, 15, 0), rig.rotation);
		events.execute("on_screen_right");
		events.execute("on_screen_up");
		near(Quaternion.Euler(15, 0, 0), rig.rotation);
		events.execute("on_screen_down");
		near(Quaternion.identity, rig.rotation);

		// The sticky screen follows a gaze resting on it, not one that left it.
		Core.get_instance().use_sticky_screen = true;
		// A 0.5 degree turn keeps the gaze on the screen, so root follows it; a 30 degree turn
		// leaves the screen and root stays at 0.5.
		Host.look(0.5f, 0);
		Host.frames(3);
		near(Quaternion.Euler(0, 0.5f, 0), root.rotation);
		Host.look(30, 0);
		Host.frames(3);
		near(Quaternion.Euler(0, 0.5f, 0), root.rotation);

		events.execute("on_head_reset");
		Host.frames(1);
		Assert.Equal("Head resets in \n5 seconds", Core.get_instance().overlay_text);
		// Halfway through the 5 second countdown the text reads 2, not 3, and root has not yet
		// moved.
		Host.seconds(2.5f);
		Assert.Equal("Head resets in \n2 seconds", Core.get_instance().overlay_text);
		near(Quaternion.Euler(0, 0.5f, 0), root.rotation);
		// After 5.1 s in all the reset has happened and root takes the current 30 degree gaze.
		Host.seconds(2.6f);
		Assert.Equal("Head angle is updated", Core.get_instance().overlay_text);
		near(Quaternion.Euler(0, 30, 0), root.rotation);
		Text overlay = Host.find<Text>("OverlayText");
		Assert.Equal("Head angle is updated", overlay.text);
		Host.seconds(1);
		// One second after the message appears its alpha is about half; about a second later the
		// text is cleared.
		Assert.InRange(overlay.color.a, 0.4f, 0.6f);
		Host.seconds(1.1f);
		Assert.Equal("", overlay.text);
	}

	[Fact]
	public void subtitles_show_the_line_of_the_moment()
	{
		// CRLF line endings still give cue text joined with plain "\n".
		Host.cinema(film(10000, srt.Replace("\n", "\r\n")));
		Text subtitle = Host.find<Text>("SubtitleText");
		Assert.Equal("first\n", subtitle.text);
		Host.seconds(1.2f);
		Assert.Equal("second\n", subtitle.text);
		Host.seconds(1.2f);
		Assert.Equal("", subtitle.text);
		Host.seconds(1);
		Assert.Equal("third\ntwo lines\n", subtitle.text);

		string bare = Path.ChangeExtension(film(10000, srt), null); // a film with no extension keeps its subtitles
		// Only the film is renamed; the subtitles stay as film.srt beside it.
		File.Move(bare + ".mp4", bare);
		Host.cinema(bare);
		Assert.Equal("first\n", Host.find<Text>("SubtitleText").text);
	}

	[Fact]
	public void the_head_log_goes_to_s3_when_the_film_loops_and_when_the_scene_is_left()
	{
		string path = film(3000);
		Host.cinema(path);
		Host.look(90, 0);
		// The 3 second film has looped by 3.2 s, which triggers the first head-log upload.
		Host.seconds(3.2f);
		string first = AWSUtils.get_instance().last_uploaded_s3_path;
		Assert.Matches(@"^log/\d{4}-\d\d-\d\d/\d{8}-\d\d-\d\d-\d\d_" + SystemInfo.deviceUniqueIdentifier + @"\.txt$", first);
		JsonNode log = s3(first);
		Assert.Equal("file://" + path, (string)log["path"]);
		JsonArray samples = log["samples"].AsArray();
		Assert.InRange(samples.Count, 2, 3);
		Assert.InRange((int)samples[0]["ms"], 1000, 1050);
		// A 90 degree yaw is a quaternion with y = sin(45°) = sqrt(0.5) ≈ 0.7071, checked to 3
		// decimals.
		Assert.Equal(Math.Sqrt(0.5), (double)samples[0]["head"]["y"], 3);

		Thread.Sleep(1000); // keys have whole seconds
		Router.get_instance().nagivate("vrplayer_home");
		Host.frames(1);
		string second = AWSUtils.get_instance().last_uploaded_s3_path;
		Assert.NotEqual(first, second);
		// The log written on leaving the scene refers back, in its s3_path field, to the key of
		// the log written at the loop.
		Assert.Equal(first, (string)s3(second)["s3_path"]);
	}

	[Fact]
	public void a_film_is_recorded_once_unless_it_is_shared()
	{
		// A shared film is watched first, so that the end of the test can show it left no Movie
		// row.
		Host.start("parse_init");
		Host.frames(1);
		string shared = film(5000);
		Host.start("vrplayer_cinema");
		Core.get_instance().active_movie_path = shared;
		Core.get_instance().active_shared_movie = true;
		Host.frames(3);

		string path = film(5000);
		Host.cinema(path);
		string log = AWSUtils.get_instance().last_uploaded_s3_path;
		Host.until(() => movies(path).Length > 0);
		// The extra second gives any duplicate row time to appear before Single is checked.
		Host.seconds(1);
		ParseObject movie = movies(path).Single();
		Assert.Equal("film.mp4", movie.Get<string>("name"));
		Assert.Equal("Single", movie.Get<string>("mode"));
		// These values come from the headers written by film: mvhd duration 5000, and tkhd width
		// 1280 and height 720.
		Assert.Equal(new[] { 5000, 1280, 720 }, new[] { "duration", "width", "height" }.Select(movie.Get<int>));
		Assert.Equal(log, movie.Get<string>("s3_path"));
		Assert.False(movie.Get<bool>("valid_url"));
		Assert.Empty(movies(shared));
	}

	static ParseObject[] movies(string path) =>
		ParseObject.GetQuery("Movie").WhereEqualTo("path", "file://" + path).FindAsync().Result.ToArray();

	static JsonNode s3(string key) =>
		JsonNode.Parse(new HttpClient().GetStringAsync(Settings.get("s3_service_url") + "/" + Settings.get("s3_bucket") + "/" + key).Result);

	/// <summary>
	/// Vectors match within 0.01 units and quaternions within 0.1 degrees.
	/// </summary>
	static void near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

	static void near(Quaternion expected, Quaternion actual) => Assert.True(Quaternion.Angle(expected, actual) < 0.1f, expected + " != " + actual);

	// A film of the given length, 1280x720: ftyp, then moov with mvhd (timescale 1000) and a trak's tkhd; the subtitles beside it.
	static string film(int ms, string subtitles = null)
	{
		// Each film gets its own temporary folder, so paths never collide while the name stays
		// film.mp4.
		string path = Path.Combine(Directory.CreateTempSubdirectory("film").FullName, "film.mp4");
		// In version 0 boxes, mvhd has 12 bytes of version, flags and two times before its
		// timescale and duration, and tkhd has 76 bytes before its 16.16 fixed-point width and
		// height.
		File.WriteAllBytes(path, box("ftyp", Encoding.ASCII.GetBytes("isom"))
			.Concat(box("moov", box("mvhd", new byte[12], be(1000), be(ms)), box("trak", box("tkhd", new byte[76], be(1280 << 16), be(720 << 16))))).ToArray());
		if (subtitles != null) File.WriteAllText(Path.ChangeExtension(path, ".srt"), subtitles);
		return path;
	}

	/// <summary>
	/// A box is a 4-byte big-endian size that counts its own 8-byte header, then the type, then the
	/// payload; ftyp with "isom" is 12 bytes.
	/// </summary>
	static byte[] box(string type, params byte[][] parts) =>
		be(8 + parts.Sum(p => p.Length)).Concat(Encoding.ASCII.GetBytes(type)).Concat(parts.SelectMany(p => p)).ToArray();

	/// <summary>
	/// Big-endian, most significant byte first: 1000 becomes 00 00 03 E8.
	/// </summary>
	static byte[] be(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
}
