using System;
using System.IO;
using System.Text.Json.Nodes;

/// <summary>
/// settings.json beside the program: every service address and key.
/// </summary>
public class Settings
{
	public static JsonObject values = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));

	public static string get(string key)
	{
		return values[key]?.ToString();
	}
}
