/*
 * Preloads three videos into the shared manager as reusable players that survive scene loads, and
 * shows their status each frame. Once none is still unready or failed, it stops and hides them and
 * switches to the playback scene.
 */
using UnityEngine;

public class EasyMovieTextureLoad : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		EasyMovieTextureManager.get_instance ().load ("Helicopter.mp4");
		EasyMovieTextureManager.get_instance ().load ("MerlinIntro.mp4");
		EasyMovieTextureManager.get_instance ().load ("Home.mp4");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (EasyMovieTextureManager.get_instance ().is_ready()) {
			EasyMovieTextureManager.get_instance ().standby();
			Application.LoadLevel("EasyMovieTexturePlay1");
		}
	}
	void OnGUI()
	{
		EasyMovieTextureManager.get_instance ().on_gui ();
	}
}
