/*
 * Wraps a sphere at the origin with a one-off video and shows the path and the manager's
 * registered players. After 200 frames it loads next_level.
 */
using UnityEngine;

public class EasyMovieTexturePlay : MonoBehaviour
{
	public string path;
	public string next_level;
	int count = 0;
	int max = 200;

	// Use this for initialization
	void Start ()
	{
		GameObject obj = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		obj.transform.position = new Vector3 (0, 0, 0);
		EasyMovieTextureManager.get_instance ().load_and_play (path, true, true, obj);
	}
	
	// Update is called once per frame
	void Update ()
	{
		count++;
		// count first exceeds max on the 201st Update.
		if (count > max) {
			Application.LoadLevel(next_level);
		}
	}
	void OnGUI()
	{
		GUILayout.Box (path);
		EasyMovieTextureManager.get_instance ().on_gui ();
	}
}
