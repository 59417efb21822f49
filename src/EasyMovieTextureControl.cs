/*
 * Puts a video on a flat plane at the origin in a 16:9 proportion. It draws a panel with the path,
 * position and duration, plus forward, rewind and pause/play buttons that drive the plane's own
 * player.
 */
using UnityEngine;

public class EasyMovieTextureControl : MonoBehaviour
{
	public string path;

	GameObject screen_object;
	MediaPlayerCtrl control;
	float volume = 1.0f;
	bool playing = true;

	void Start()
	{
		screen_object = GameObject.CreatePrimitive(PrimitiveType.Plane);
		screen_object.transform.position = new Vector3(0, 0, 0);
		screen_object.transform.localScale = new Vector3(1.6f, 0, 0.9f);
		EasyMovieTextureManager.get_instance ().load_and_play (path, true, true, screen_object);
		// load_and_play does not reuse, so it adds a new MediaPlayerCtrl to this fresh plane, and
		// that is the one fetched here.
		control = screen_object.GetComponent<MediaPlayerCtrl>();
	}
	void OnGUI ()
	{
		GUILayout.Box (path);
		if (control != null) {
			GUILayout.Box(control.GetSeekPosition().ToString());
			GUILayout.Box(control.GetDuration().ToString());
			GUILayout.HorizontalSlider(control.GetSeekPosition(), 0.0f, control.GetDuration());

			
			if( GUI.Button( new Rect( 10.0f, 200.0f, 200.0f, 200.0f), "Foward" ) ) 
			{
				// Jumps a tenth of the duration: with a duration of 120 the position moves by 12,
				// and rewind subtracts the same amount.
				control.SeekTo(control.GetSeekPosition() + control.GetDuration()/10);
			}
			if( GUI.Button( new Rect( 10.0f, 400.0f, 200.0f, 200.0f), "Rewind" ) ) 
			{
				control.SeekTo(control.GetSeekPosition() - control.GetDuration()/10);
			}
			if( GUI.Button( new Rect( 10.0f, 600.0f, 200.0f, 200.0f), "Pause/Play" ) ) 
			{
				// playing starts true to match autoplay and only flips on this button.
				if(playing)
				{
					control.Pause();
					playing = false;
				}
				else
				{
					control.Play();
					playing = true;
				}
			}

	
		}
	}
}
