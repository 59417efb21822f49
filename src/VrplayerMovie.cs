/*
 * Describes a movie file and builds its selectable button in the active scene.
 */
using UnityEngine;
using System.IO;




#pragma warning disable 0414
public class VrplayerMovie {
	public string path;
	public string url;
	public string thumbnail_url;
	private float duration=3f;
	private float focus_size=80;
	private int font_size=9;
	public VRUtils.VRType vr_type=VRUtils.VRType.LeftRight;

	public VrplayerMovie() {}
	public VrplayerMovie(string path) {
		this.path=path;
	}

	/// <summary>
	/// Places the button through the active scene level's spherical mapping. The generic button
	/// raises "on_movie_button" with the full path and displays only the file name, using focus
	/// duration 3, size 80 and font size 9.
	/// </summary>
	public GameObject create(GameObject parent, float x, float y) {
		Vector3 position=VrplayerSceneLevel.get_spherical_position(x, y);
		return FocusButtonUtil.create_generic_button(position, duration, focus_size, "Textures/filtered/android_icons_white/ic_video_file", new Vector3(12, 7, 6), "on_movie_button", System.IO.Path.GetFileName(path), font_size, parent, path, this);
	}
}
