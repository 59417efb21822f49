/*
 * Shows the current finder folder as a list of rows and lets the user walk it. on_start restores
 * the saved path, and init builds a file_finder for common video extensions. update_list rebuilds
 * the rows with "..", then files, then folders, and refills the active category's movies from the
 * files. Tapping a row either fires on_path_changed with a video's full path, or moves into that
 * folder, saves the path and rebuilds the list.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;
using System.IO;

using DG.Tweening;
using ex;

public class vrplayer_finder : vrplayer_base {

	/// <summary>
	/// Row container whose children are destroyed and recreated by each update_list.
	/// </summary>
	public GameObject contents_parent;

	GameObject on_file_object_original;

	Text current_path_text;
	GameObject onPostExecute;

	VideoThumbnailRawImage video_thumbnail_manager;

	float height;
	/// <summary>
	/// Vertical spacing per row. height accumulates it as rows are added.
	/// </summary>
	float offset = 80;

	public override void on_awake() {
		base.on_awake();

		EventManager.get_instance().add_callback("on_file_object" , (data) => {
			on_file_object(data);
		});

		on_file_object_original = Resources.Load("Prefabs/list/list_items/on_file_object") as GameObject;
	}

	public override void on_start() {
		file_finder.current_path = Core.get_instance().current_finder_path;

		current_path_text = GameObject.Find("current_path_text").GetComponent<Text>();
		update_path_text();
		init();
	}

	void init(){
		// Hosts the thumbnail loader that add_file_or_directory asks for video previews.
		GameObject onPostExecution = new GameObject("onPostExecute");
		video_thumbnail_manager = onPostExecution.AddComponent<VideoThumbnailRawImage>();

		Core.get_instance().active_file_finder = new file_finder("avi,mp4,3gp,ts,webm,mkv,flv,f4v");

		update_list();
	}

	void on_file_object(object data){

		// The clicked row arrives as data, and its Text child holds the displayed name.
		GameObject source = data as GameObject;

		Transform text_object = source.transform.Find("Text");

		string path = text_object.gameObject.GetComponent<Text>().text;

		// The name's ending is tested, so a folder name that contains ".ts" is opened.
		if(path.EndsWith(".mp4") || path.EndsWith(".3gp") || path.EndsWith(".ts")
			|| path.EndsWith(".webm") || path.EndsWith(".mkv") || path.EndsWith(".f4v")
			|| path.EndsWith(".avi") || path.EndsWith(".flv")){

			play(Core.get_instance().active_file_finder.get_full_path(path));

		} else {
			// Any name that is not a video, including "..", goes to find. The new current path is
			// then stored and saved before the list is rebuilt.
			Core.get_instance().active_file_finder.find(path,true);
			Core.get_instance().current_finder_path = file_finder.current_path;
			Core.get_instance().save_storable();
			update_list();
		}

		update_path_text();
	}

	void play(string path){
		EventManager.get_instance().execute("on_path_changed",path);
	}

	void update_list(){

		// Movies are refilled from files only, so folders never enter the category.
		Core.get_instance().active_category.movies.Clear();

		height = 0;
		clear_files_and_directories();

		// ".." is always the first row, so the parent folder stays reachable.
		add_file_or_directory("..");

		foreach (string file in Core.get_instance().active_file_finder.files) {
			add_file_or_directory(Path.GetFileName(file));
			Core.get_instance().active_category.movies.Add(new VrplayerMovie(file));
		}

		foreach (string directory in Core.get_instance().active_file_finder.directories) {
			add_file_or_directory(Path.GetFileName(directory));
		}

		update_contents_height();
	}

	void clear_files_and_directories(){
		foreach (Transform child in contents_parent.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
	}

	void add_file_or_directory(string path){
		// Rows stack downward by offset: the first at y = -80, the next at -160.
		height += offset;

		GameObject instance = (GameObject)GameObject.Instantiate(on_file_object_original);
		instance.name = "on_file_object";
		instance.transform.SetParent(contents_parent.transform);
		instance.transform.localPosition = new Vector3(0,-height,0);
		instance.transform.localScale = Vector3.one;

		Transform text_object = instance.transform.Find("Text");
		text_object.gameObject.GetComponent<Text>().text = path;

		// Uses Contains rather than the EndsWith test in on_file_object, so any name holding one
		// of these extensions gets the play icon and a thumbnail request.
		if(path.Contains(".mp4") || path.Contains(".3gp") || path.Contains(".ts")
			|| path.Contains(".webm") || path.Contains(".mkv") || path.Contains(".avi")
			|| path.Contains(".f4v") || path.Contains(".flv")){

			GameObject raw_image_original = instance.transform.Find("RawImage").gameObject;
			RawImage raw_image = raw_image_original.GetComponent<RawImage>();

			raw_image.texture = Resources.Load("Textures/filtered/android_icons/ic_action_play_over_video") as Texture2D;

			video_thumbnail_manager.load_thumbnail(Core.get_instance().active_file_finder.get_full_path(path),raw_image_original,null);
		}
	}

	void update_contents_height(){
		RectTransform rt = contents_parent.GetComponent<RectTransform>();
		// Height is rows × 80 plus one more offset, so three rows give 240 + 80 = 320.
		rt.sizeDelta = new Vector2(500, height + offset);
	}

	void update_path_text(){
		if(current_path_text != null){
			current_path_text.text = file_finder.current_path;
		}
	}
}
