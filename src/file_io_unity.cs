using System.IO;
using UnityEngine;

/// <summary>
/// Relative names live under Application.persistentDataPath; full paths stay as they are.
/// </summary>
public class file_io_unity
{
	protected static file_io_unity instance = null;

	public string get_unity_path(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	public bool Exists(string name)
	{
		return File.Exists(get_unity_path(name));
	}

	public string ReadText(string name)
	{
		return File.ReadAllText(get_unity_path(name));
	}

	public void WriteText(string name, string text)
	{
		string path = get_unity_path(name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	public static file_io_unity get_instance()
	{
		if (instance == null)
		{
			instance = new file_io_unity();
		}
		return instance;
	}
}
