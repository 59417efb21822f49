// The start: loads the scene named on the command line (default parse_init), runs frames, and reads typed lines,
// each one user action (README lists them). It prints Debug.Log lines, what OnGUI draws when it changes, each UI
// text that changes, each sound that starts or stops, and each scene change.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable("VRPLAYER_DATA") ?? Application.persistentDataPath;
		Engine.scene_builder = Scenes.build;
		Engine.load(args.Length > 0 ? args[0] : "parse_init");
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => {
			for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		string shown = "";
		while (true) {
			run(1, ref shown);
			if (!lines.TryTake(out string line, 15)) {
				if (lines.IsCompleted) break;
				continue;
			}
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = words.Length > 1 ? words[1] : "";
			try {
				switch (words.FirstOrDefault()) {
				case "event":
					string[] parts = rest.Split(' ', 2);
					object data = parts.Length > 1 ? find(parts[1]) : null;
					// A gaze button hands on its own data, as when it is gazed at.
					if ((data as GameObject)?.GetComponent<FocusButtonBehaviour>() is FocusButtonBehaviour button) button.on_pressed_action(button.gameObject);
					else EventManager.get_instance().execute(parts[0], data);
					break;
				case "type":
					string[] field = rest.Split(' ', 2);
					GameObject.Find(field[0]).GetComponent<Text>().text = field.Length > 1 ? field[1] : "";
					break;
				case "click": Engine.click(rest); break;
				case "look":
					float[] angles = rest.Split(' ').Select(float.Parse).ToArray();
					GameObject.Find("Head").transform.localRotation = Quaternion.Euler(angles[1], angles[0], 0);
					break;
				case "load": Engine.load(rest); break;
				case "wait": run((int)Math.Round(float.Parse(rest) / Time.deltaTime), ref shown); break;
				case "quit": Engine.quit(); return;
				}
			} catch (Exception e) {
				Debug.Log(e); // as the engine does for its messages
			}
		}
		Engine.quit();
	}

	static Dictionary<Text, string> texts = new Dictionary<Text, string>();
	static Dictionary<AudioSource, bool> sounds = new Dictionary<AudioSource, bool>();

	// Runs frames at the engine's pace, printing what OnGUI draws, the UI texts and the sounds when they change (a
	// sound that is gone has stopped).
	static void run(int frames, ref string shown)
	{
		for (int i = 0; i < frames; i++) {
			Engine.frame();
			Dictionary<Text, string> now = UnityEngine.Object.FindObjectsOfType<Text>().ToDictionary(t => t, t => t.text);
			foreach (var (text, value) in now)
				if (value != texts.GetValueOrDefault(text, "")) Console.WriteLine($"text {text.gameObject.name}: {value}");
			texts = now;
			Dictionary<AudioSource, bool> playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().ToDictionary(s => s, s => s.isPlaying);
			foreach (AudioSource source in playing.Keys.Union(sounds.Keys).Where(s => playing.GetValueOrDefault(s) != sounds.GetValueOrDefault(s)))
				Console.WriteLine($"audio {source.gameObject.name}: " + (playing.GetValueOrDefault(source) ? "play " + source.clip.name : "stop"));
			sounds = playing;
			string gui = string.Join(" | ", Engine.gui);
			if (gui != shown && gui != "") Console.WriteLine("gui: " + gui);
			shown = gui;
			Thread.Sleep(15);
		}
	}

	// An event's object: a list item showing the text, else the object of that name, else the text itself.
	static object find(string text) =>
		(object)UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.text == text && t.transform.parent != null)?.transform.parent.gameObject
		?? (object)GameObject.Find(text) ?? text;
}
