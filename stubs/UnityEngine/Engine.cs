// Stand-in for the game engine (Unity 5): the frame loop and scene loading that the host drives, time, input,
// screen, logging, scenes and the GUI record.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	// The host's side of the engine: example/ and the tests build scenes, run frames and click labels here.
	public static class Engine
	{
		public static Action<string> scene_builder;
		public static string scene;
		public static List<string> gui = new List<string>();
		internal static string pending_scene;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		internal static HashSet<string> clicks = new HashSet<string>(), pending_clicks = new HashSet<string>();

		public static void click(string label) => pending_clicks.Add(label);

		// Destroys every object not kept by DontDestroyOnLoad, then lets the host build the scene.
		public static void load(string name)
		{
			pending_scene = null;
			foreach (GameObject g in GameObject.live.Where(g => g.transform.parent == null && !g.keep).ToList()) g.destroy();
			scene = name;
			Debug.Log("scene: " + name);
			scene_builder(name);
		}

		public static void frame()
		{
			while (posted.TryDequeue(out Action action)) action();
			clicks = pending_clicks;
			pending_clicks = new HashSet<string>();
			List<MonoBehaviour> behaviours = running().ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
				if (!b.awoken) b.awake();
				b.started = true;
				b.send_message("Start");
			}
			send(behaviours, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (c.owner.destroyed || !c.step()) coroutines.Remove(c);
			send(behaviours, "LateUpdate");
			gui.Clear();
			send(running().Where(b => b.started), "OnGUI");
			Time.time += Time.deltaTime;
			Time.frameCount++;
			if (pending_scene != null) load(pending_scene);
		}

		public static void quit() => send(running(), "OnApplicationQuit");

		static IEnumerable<MonoBehaviour> running() =>
			GameObject.live.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => b.enabled);

		static void send(IEnumerable<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) b.send_message(message);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 1f / 60f;
		public static int frameCount;
	}

	public static class Debug
	{
		static object gate = new object();
		public static List<string> lines = new List<string>();

		public static void Log(object message)
		{
			lock (gate) {
				lines.Add(message + "");
				Console.WriteLine(message);
			}
		}
	}

	// Reports no rotation until it is enabled.
	public class Gyroscope
	{
		Vector3 rate, unbiased;
		public bool enabled;
		public Vector3 userAcceleration;
		public Vector3 rotationRate { get => enabled ? rate : Vector3.zero; set => rate = value; }
		public Vector3 rotationRateUnbiased { get => enabled ? unbiased : Vector3.zero; set => unbiased = value; }
	}

	public static class Input
	{
		public static Vector3 acceleration = new Vector3(0, -1, 0);
		public static Gyroscope gyro = new Gyroscope();
	}

	public static class Screen
	{
		public static int width = 1920, height = 1080;
		public static float dpi = 432;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "device-" + Environment.MachineName;
	}

	public static class Application
	{
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "vrplayer");
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class GUILayoutOption { }

	// What OnGUI draws is recorded in Engine.gui; a button is true in the frame after the host clicked its label.
	public static class GUI
	{
		public static bool Button(Rect position, string text) => GUILayout.Button(text);
		public static void Box(Rect position, string text) => GUILayout.Box(text);
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			Engine.gui.Add("[" + text + "]");
			return Engine.clicks.Contains(text);
		}

		public static void Box(string text, params GUILayoutOption[] options) => Engine.gui.Add(text);
		public static GUILayoutOption Height(float height) => new GUILayoutOption();

		public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] options)
		{
			Engine.gui.Add($"{left} <{value}> {right}");
			return value;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scene changes at the end of the frame.
		public static void LoadScene(string name) => Engine.pending_scene = name;
	}
}
