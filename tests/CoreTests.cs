/*
 * Checks on Core and navigation: saved settings survive a reset of Core, a corrupt settings file
 * falls back to defaults, mode events combine, and navigation swaps scenes while keeping marked
 * objects.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests
{
	[Fact]
	public void settings_persist_and_a_broken_file_gives_the_defaults()
	{
		Host.start("vrplayer_home");
		Core.get_instance().fov = 70;
		Core.get_instance().use_sticky_screen = true;
		Core.get_instance().save_storable();
		// Resetting Core makes the next instance reload what save_storable wrote, so 70 and the
		// sticky flag come back.
		Host.reset(typeof(Core));
		Assert.Equal(70, Core.get_instance().fov);
		Assert.True(Core.get_instance().use_sticky_screen);

		string path = Path.Combine(Application.persistentDataPath, "Storable.txt");
		File.WriteAllText(path, "{broken");
		Host.start("vrplayer_home");
		// The data path is pointed at the broken file's folder before Core is reset, so the new
		// Core reads that file.
		Application.persistentDataPath = Path.GetDirectoryName(path);
		Host.reset(typeof(Core));
		Assert.Equal(90, Core.get_instance().fov);
		// The defaults, with fov 90, are written back over the broken file.
		Assert.Contains("\"fov\":90", File.ReadAllText(path));
	}

	[Fact]
	public void mode_switches_keep_the_other_half_of_the_mode()
	{
		Host.cinema();
		Core core = Core.get_instance();
		EventManager.get_instance().execute("on_to_180");
		// 180 sets the shape and left_right the layout, and each keeps the other's half, giving
		// LeftRight180.
		EventManager.get_instance().execute("on_to_left_right");
		Host.frames(1);
		Assert.Equal("vrplayer_cinema", Engine.scene);
		Assert.Equal(VRUtils.VRType.LeftRight180, core.active_player_mode);
		Assert.True(core.is_leftright() && core.is_hemi_screen());
		Assert.False(core.is_single() || core.is_flat_screen());
	}

	[Fact]
	public void navigation_replaces_the_scene_and_keeps_what_is_kept()
	{
		Host.start("vrplayer_home");
		GameObject kept = new GameObject("kept");
		// Objects marked this way must outlive the scene change; the test destroys it afterwards.
		Object.DontDestroyOnLoad(kept);
		Router.get_instance().nagivate("vrplayer_feedback_completed");
		Host.frames(1);
		Assert.Null(GameObject.Find("vrplayer_home"));
		Assert.NotNull(GameObject.Find("vrplayer_feedback_completed"));
		Assert.NotNull(GameObject.Find("kept"));
		Object.Destroy(kept);
	}
}
