/*
 * Drives the finder, cinema movie list and panorama scenes through EventManager events, gaze
 * aiming and frames, then checks the UI and what Core holds. Each test begins with Host, which
 * sets up a fresh data folder and fresh singletons. items() and item() read the finder's rows from
 * the children of "contents", each row's label being its child named "Text".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
	static void execute(string name, object data = null) => EventManager.get_instance().execute(name, data);

	/// <summary>
	/// Reads every row's label in child order. A row with no "Text" child makes Find return null,
	/// and this line then throws.
	/// </summary>
	static Text[] items() => GameObject.Find("contents").transform.Cast<Transform>().Select(t => t.Find("Text").GetComponent<Text>()).ToArray();

	/// <summary>
	/// Single throws if no label matches, or more than one does, so each call also checks that the
	/// name is unique. It climbs to the row itself, which is what on_file_object takes.
	/// </summary>
	static GameObject item(string name) => items().Single(t => t.text == name).transform.parent.gameObject;

	[Fact]
	public void the_finder_lists_videos_and_folders_moves_and_plays()
	{
		string folder = Directory.CreateTempSubdirectory("finder").FullName, sub = Path.Combine(folder, "sub");
		Directory.CreateDirectory(sub);
		// notes.txt lets the test see that the listing leaves out files that are not videos. The
		// expected rows are "..", the two .mp4 files and the folder.
		foreach (string name in new[] { "a.mp4", "b.mp4", "notes.txt" }) File.WriteAllText(Path.Combine(folder, name), "x");
		Host.start("vrplayer_finder");
		Core.get_instance().current_finder_path = folder;
		Host.frames(1);
		Assert.Equal(new[] { "..", "a.mp4", "b.mp4", "sub" }, items().Select(t => t.text));
		RawImage thumbnail = item("b.mp4").transform.Find("RawImage").GetComponent<RawImage>();
		Texture icon = thumbnail.texture;
		// The texture is read before and after two more frames and must change to a non-null one.
		// So the thumbnail is set after the row is built.
		Host.frames(2);
		Assert.NotSame(icon, thumbnail.texture);
		Assert.NotNull(thumbnail.texture);

		execute("on_file_object", item("sub"));
		Assert.Equal(new[] { ".." }, items().Select(t => t.text));
		Assert.Equal(sub, Host.find<Text>("current_path_text").text);
		// A fresh CoreStorable.load() reads the entered folder back, which shows the move is also
		// persisted.
		Assert.Equal(sub, CoreStorable.load().current_finder_path);
		execute("on_file_object", item(".."));
		Assert.Equal(folder, Host.find<Text>("current_path_text").text);
		execute("on_file_object", item("a.mp4"));
		Host.frames(1);
		Assert.Equal("vrplayer_cinema", Engine.scene);
		Assert.Equal(Path.Combine(folder, "a.mp4"), Core.get_instance().active_movie_path);
	}

	[Fact]
	public void the_movie_list_pages_and_plays_the_gazed_movie()
	{
		int logged = Debug.lines.Count;
		string films = Directory.CreateTempSubdirectory("films").FullName;
		File.WriteAllText(Path.Combine(films, "7.srt"), "1\n00:00:00,000 --> 00:00:09,000\nseven\n");
		// The log count taken above lets the last assert look only at lines logged during this
		// test.
		Host.start("parse_init"); // the backend, where each film is recorded
		Host.frames(1);
		Host.cinema();
		VrplayerCategory category = Core.get_instance().active_category;
		// Eight movies against a page of six: 0 to 5 show on the first page and 6 to 7 on the
		// second.
		category.movies.AddRange(Enumerable.Range(0, 8).Select(i => new VrplayerMovie(Path.Combine(films, i + ".mp4"))));
		string[] shown() => Object.FindObjectsOfType<Text>().Select(t => t.text).Where(t => t.EndsWith(".mp4")).OrderBy(t => t).ToArray();
		Assert.Empty(shown());
		execute("on_toggle_movies_list");
		Assert.Equal(new[] { "0.mp4", "1.mp4", "2.mp4", "3.mp4", "4.mp4", "5.mp4" }, shown());
		string[] first = shown();
		execute("on_page_next");
		Assert.Equal(new[] { "6.mp4", "7.mp4" }, shown());
		execute("on_page_previous");
		Assert.Equal(first, shown());
		execute("on_page_next");
		GameObject old = GameObject.Find("vrplayer_cinema");
		FocusTests.aim(FocusTests.labelled("7.mp4"));
		// The gaze is held on the 7.mp4 label for 190 frames. The asserts that follow show this
		// plays the movie and rebuilds the cinema root as a new object.
		Host.frames(190);
		Assert.Equal(Path.Combine(films, "7.mp4"), Core.get_instance().active_movie_path);
		Assert.NotSame(old, GameObject.Find("vrplayer_cinema"));
		Assert.Empty(Object.FindObjectsOfType<MediaPlayerCtrl>()); // the list stays open on a flat screen
		execute("on_toggle_movies_list");
		Assert.Equal("file://" + Path.Combine(films, "7.mp4"), Object.FindObjectsOfType<MediaPlayerCtrl>().Single().m_strFileName);
		Assert.DoesNotContain(Debug.lines.Skip(logged), l => l.Contains("Exception"));
	}

	[Fact]
	public void the_panorama_links_hotspots_home_and_timeout()
	{
		// played_audios is static, so it is cleared here. Otherwise audio from earlier tests would
		// break the Single count at the end.
		VrplayerSceneLevel.clear_played_audios();
		Core core = FocusTests.panorama();
		Assert.True(Host.find<AudioSource>("audio").isPlaying);
		VrplayerLinkLevel cube_link = DataManager.get_instance().link_levels.Single(l => l.vrplayer_link_level_id == 25);
		// With scene level 2 set to Cube, recreating link 25 gives four link buttons, one per
		// face. The level is set back to Sphere before the link is created for the rest of the
		// test.
		DataManager.get_instance().scene_levels.Single(s => s.vrplayer_scene_level_id == 2).geometry = "Cube";
		cube_link.destroy();
		cube_link.create();
		Assert.Equal(4, Object.FindObjectsOfType<FocusButtonBehaviour>().Count(b => b.gameObject.name == "FocusButtonVrplayerLink(Clone)")); // one a face
		cube_link.destroy();
		Assert.DoesNotContain(Object.FindObjectsOfType<FocusButtonBehaviour>(), b => b.gameObject.name == "FocusButtonVrplayerLink(Clone)");
		DataManager.get_instance().scene_levels.Single(s => s.vrplayer_scene_level_id == 2).geometry = "Sphere";
		cube_link.create();
		FocusTests.aim(FocusTests.button("FocusButtonVrplayerHotspot"));
		Host.frames(125);
		Assert.Equal("A fountain from 1910", core.hotspot_text);
		Assert.Equal("fountain", core.hotspot_image);
		AudioSource sound = Host.find<AudioSource>("hotspot_audio");
		Assert.True(sound.isPlaying);
		Assert.Equal("fountain", sound.clip.name);

		GameObject link = FocusTests.button("FocusButtonVrplayerLink");
		FocusTests.aim(link);
		Host.frames(121);
		Host.look(90, 0);
		Assert.Equal(3, core.active_vrplayer_scene_level_id);
		Assert.NotSame(link, FocusTests.button("FocusButtonVrplayerLink"));
		Assert.Single(Object.FindObjectsOfType<FocusButtonBehaviour>());
		Assert.Equal("", core.hotspot_text);

		// The level is still 3 after 59*60 frames and back at 2 within 90 more, which brackets
		// when the timeout returns the viewer.
		Host.frames(59 * 60);
		Assert.Equal(3, core.active_vrplayer_scene_level_id);
		Host.frames(90);
		Assert.Equal(2, core.active_vrplayer_scene_level_id);
		Assert.Equal(3, Object.FindObjectsOfType<FocusButtonBehaviour>().Length);
		Assert.False(Host.find<AudioSource>("audio").isPlaying);
		Assert.Single(VrplayerSceneLevel.played_audios);

		Host.look(0, 90);
		Host.frames(125);
		Assert.Equal("vrplayer_home", Engine.scene);
	}
}
