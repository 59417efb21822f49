// The start: loads the scene named on the command line (default parse_init), runs frames, and reads typed lines,
// each one user action (README lists them). It prints Debug.Log lines, what OnGUI draws when it changes, and
// each scene change.
using System;
using System.Collections.Concurrent;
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
			switch (words.FirstOrDefault()) {
				case "event":
					string[] parts = rest.Split(' ', 2);
					EventManager.get_instance().execute(parts[0], parts.Length > 1 ? find(parts[1]) : null);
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
		}
		Engine.quit();
	}

	// Runs frames at the engine's pace, printing what OnGUI draws when it changes.
	static void run(int frames, ref string shown)
	{
		for (int i = 0; i < frames; i++) {
			Engine.frame();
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
