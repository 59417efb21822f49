// Test helper: drives the engine stand-in with the scenes that example/ builds.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
	public static readonly string repository = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

	static Host()
	{
		Engine.scene_builder = Scenes.build;
	}

	// A fresh data folder and fresh singletons, then the scene.
	public static void start(string scene)
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory("vrplayer").FullName;
		reset(typeof(Core), typeof(EventManager), typeof(DataManager));
		Engine.load(scene);
	}

	public static void reset(params Type[] singletons)
	{
		foreach (Type type in singletons)
			type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// The cinema playing a film, or a placeholder clip.
	public static void cinema(string movie = null)
	{
		start("vrplayer_cinema");
		Core.get_instance().active_movie_path = movie ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets/Helicopter.mp4");
		frames(2);
	}

	public static void frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.frame();
	}

	public static void seconds(float seconds) => frames((int)Math.Round(seconds / Time.deltaTime));

	// Runs frames until the condition holds, for work that waits on a server; fails after the time-out.
	public static void until(Func<bool> condition, int timeout_ms = 15000)
	{
		DateTime end = DateTime.Now.AddMilliseconds(timeout_ms);
		while (!condition()) {
			Assert.True(DateTime.Now < end, "timed out");
			Engine.frame();
			Thread.Sleep(5);
		}
	}

	public static void look(float yaw, float pitch) =>
		GameObject.Find("Head").transform.localRotation = Quaternion.Euler(pitch, yaw, 0);

	public static T find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
