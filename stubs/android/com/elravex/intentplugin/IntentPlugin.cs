// Stand-in for the IntentPlugin Android plug-in's Java side (a device): the opened file, the volume, thumbnails, image uploads and the gallery.
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

namespace com.elravex.intentplugin
{
	public class IntentPlugin
	{
		public static string path = "";
		public static int volume = 7;
		public static int gallery_open_count = 0;

		// A blank 1x1 black PNG, the thumbnail of every film.
		static readonly byte[] blank_png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg==");

		public static string get_path() { return path; }
		public static void set_path(string new_path) { path = new_path; }
		public static void volume_raise() { volume = Math.Min(volume + 1, 15); Debug.Log("device volume: " + volume); }
		public static void volume_lower() { volume = Math.Max(volume - 1, 0); Debug.Log("device volume: " + volume); }
		public static void open_gallery() { gallery_open_count++; Debug.Log("gallery opened"); }

		public static void create_and_save_thumbnail(string video, string save_path, bool micro, bool async)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(save_path)));
			File.WriteAllBytes(save_path, blank_png);
			if (async)
			{
				com.unity3d.player.UnityPlayer.UnitySendMessage("onPostExecute", "on_post_execute_thumbnail", save_path);
			}
		}

		// Posts the file as multipart form data with its tags and type, and waits for the answer.
		public static void upload_image(string url, string image_path, string tags, string type)
		{
			try
			{
				using (HttpClient http = new HttpClient())
				using (MultipartFormDataContent form = new MultipartFormDataContent())
				{
					form.Add(new ByteArrayContent(File.ReadAllBytes(image_path)), "file", Path.GetFileName(image_path));
					form.Add(new StringContent(tags), "tags");
					form.Add(new StringContent(type), "type");
					http.PostAsync(url, form).GetAwaiter().GetResult().EnsureSuccessStatusCode();
				}
			}
			catch (Exception e)
			{
				Debug.Log("IntentPlugin: upload of " + image_path + " failed: " + e.Message);
			}
		}
	}
}
