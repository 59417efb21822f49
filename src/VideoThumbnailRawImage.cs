using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the object named onPostExecute: asks the plug-in for a video's thumbnail and puts it on a RawImage; the
/// plug-in's completion message arrives here.
/// </summary>
public class VideoThumbnailRawImage : MonoBehaviour
{
	public void load_thumbnail(string video_path, GameObject raw_image_object, Action<GameObject, Texture2D> action)
	{
		if (action == null)
		{
			action = (target, texture) => { target.GetComponent<RawImage>().texture = texture; };
		}
		string save_path = file_io_unity.get_instance().get_unity_path("thumbnails/" + video_path.Replace('/', '_').Replace('\\', '_').Replace(':', '_') + ".png");
		IntentPlugin.get_instance().create_and_save_thumbnail(video_path, save_path, true, true, raw_image_object, action);
	}

	void on_post_execute_thumbnail(string save_path)
	{
		IntentPlugin.get_instance().on_post_execute_thumbnail(save_path);
	}
}
