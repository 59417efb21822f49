using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ex
{
	/// <summary>
	/// Lists the files with the given extensions (comma list; empty: every file) and the folders of the current
	/// path, as full paths.
	/// </summary>
	public class file_finder
	{
		public static string current_path = string.Empty;

		public List<string> files = new List<string>();
		public List<string> directories = new List<string>();
		string[] extensions;

		public file_finder(string extensions)
		{
			this.extensions = extensions.Split(',', StringSplitOptions.RemoveEmptyEntries);
			if (current_path == string.Empty)
			{
				current_path = Application.persistentDataPath;
			}
			list();
		}

		public string get_full_path(string name)
		{
			return Path.Combine(current_path, name);
		}

		// A name under the current folder or a full path; ".." goes up.
		public void find(string path, bool refresh)
		{
			current_path = path == ".." ? (Path.GetDirectoryName(current_path) ?? current_path) : get_full_path(path);
			if (refresh)
			{
				list();
			}
		}

		public void up()
		{
			find("..", true);
		}

		// New lists, so a caller still going through the old ones is not disturbed.
		void list()
		{
			bool exists = Directory.Exists(current_path);
			files = exists ? Directory.GetFiles(current_path).Where(f => extensions.Length == 0 || extensions.Contains(Path.GetExtension(f).TrimStart('.').ToLower())).OrderBy(f => f).ToList() : new List<string>();
			directories = exists ? Directory.GetDirectories(current_path).OrderBy(d => d).ToList() : new List<string>();
		}
	}
}
