/*
 * Shows a list of buttons for browsing: finish, "..", one per entry of f.directories that calls
 * f.find on it, and one per entry of f.files that plays that file. Only one played plane exists at
 * a time, because play tears down the previous one first.
 */
using UnityEngine;
using System.IO;
using ex;

public class EasyMovieTextureFinder : MonoBehaviour
{
	file_finder f;
	GameObject screen_object;
	// Use this for initialization
	void Start ()
	{
		f = new file_finder (string.Empty);  
	}
	
	void OnGUI()
	{
		if (GUILayout.Button ("finish", GUILayout.Height (100))) {
			finish ();
		}
		
		if (GUILayout.Button (".."  , GUILayout.Height (50))) {
			f.up ();
		}
		
		foreach (string d in f.directories)
		{
			if (GUILayout.Button (Path.GetFileName (d) , GUILayout.Height (50))) { 
				f.find (d, true);
			}
		}
		foreach (string s in f.files)
		{
			if (GUILayout.Button (Path.GetFileName (s) , GUILayout.Height (50))) { 
				play ("file://" + s);
			}
		}
	}
	/// <summary>
	/// Each tap removes the plane of the last one and makes a new plane.
	/// </summary>
	void play(string path)
	{
		finish ();

		screen_object = GameObject.CreatePrimitive(PrimitiveType.Plane);
		screen_object.transform.position = new Vector3(0, 0, 0);
		screen_object.transform.localScale = new Vector3(1.6f, 0, 0.9f);
		EasyMovieTextureManager.get_instance ().load_and_play (path, true, true, screen_object);
	}
	void finish()
	{
		// The check lets finish run before anything has been played.
		if (screen_object != null) {
			Destroy(screen_object);
		}
	}
}
