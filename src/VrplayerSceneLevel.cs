/*
 * Holds one scene's settings and drives moving between scenes. The static go and go_home methods
 * tear down the active scene before raising an EventManager event. apply builds a scene: first the
 * camera field of view, commentary audio, music, the timeout clock and the home button, then its
 * links and the active category unless buttons are hidden. on_update must be called repeatedly for
 * the timeout to fire. played_audios is shared by every scene, so each commentary clip plays only
 * once until it is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;




#pragma warning disable 0414
public class VrplayerSceneLevel {
	public int vrplayer_scene_level_id=0;
	public string title;
	public string title_arabic;
	public string image;
	public string music;
	public float music_volume=0;
	public string audio;
	public float audio_volume=0;
	public string type;
	public string geometry;
	public float width=0;
	public float height=0;
	public float offset=0;
	public float timeout=0;
	public int timeout_scene_level_id=0;
	public bool loop=false;
	public float u_count=0;
	public float v_count=0;
	public int home=0;
	private GameObject audio_object = null;
	private GameObject home_object = null;
	public VideoThumbnailRawImage video_thumbnail_manager;

	/// <summary>
	/// A path is added only after its clip loads and starts playing. A missing clip is therefore
	/// tried again on the next visit.
	/// </summary>
	public static List<string> played_audios = new List<string>();
	public static void clear_played_audios() {
		played_audios.Clear();
	}

	public VrplayerSceneLevel() {}

	public static VrplayerSceneLevel get_active() {
		return DataManager.get_instance().scene_levels.FirstOrDefault(d => d.vrplayer_scene_level_id == Core.get_instance().active_vrplayer_scene_level_id);
	}

	/// <summary>
	/// The active scene is destroyed before the id changes, because get_active looks up the scene
	/// by that id. Both the active scene and the target must exist.
	/// </summary>
	public static void go(int to) {
		get_active().destroy();
		Core.get_instance().active_vrplayer_scene_level_id=to;
		VrplayerSceneLevel scene_level=DataManager.get_instance().scene_levels.FirstOrDefault(s => s.vrplayer_scene_level_id==to);
		// A target of type "image" raises on_link, and every other type raises on_main.
		if(scene_level.type=="image") {
			EventManager.get_instance().execute("on_link");
		}
		else {
			EventManager.get_instance().execute("on_main");
		}
	}

	/// <summary>
	/// Unlike go, this leaves active_vrplayer_scene_level_id unchanged.
	/// </summary>
	public static void go_home() {
		get_active().destroy();
		EventManager.get_instance().execute("on_prepare");
	}

	private float size=10000;
	/// <summary>
	/// Each call creates a new "onPostExecute" GameObject holding a VideoThumbnailRawImage. Links
	/// and the category are skipped when hide_buttons is set, unless finder mode is on.
	/// </summary>
	public void apply(GameObject parent, bool finder_mode) {
		GameObject gameObject = new GameObject("onPostExecute");
		video_thumbnail_manager = gameObject.AddComponent<VideoThumbnailRawImage>();
		init_background(parent, finder_mode);		
		if(Core.get_instance().storable.hide_buttons && !finder_mode) {
		}
		else {
			init_links(parent, finder_mode);
			update_category(parent, finder_mode);
		}
	}

	public void update_category(GameObject parent, bool finder_mode) {
		Core.get_instance().active_category.apply(parent, finder_mode);
	}

	/// <summary>
	/// Runs the setup steps in order. init_timeout restarts the scene's timeout clock on every
	/// apply.
	/// </summary>
	public void init_background(GameObject paren, bool finder_mode) {
		init_camera();
		init_audio(audio);
		init_music("Sounds/scene/music/"+music);
		init_timeout();
		init_home();
	}

	private void init_camera() {
		// Dual view uses the configured field of view; otherwise two thirds of it is used, so 90
		// becomes 60.
		if(Core.get_instance().dual_view) {
			Camera.main.GetComponent<Camera>().fieldOfView=Core.get_instance().fov;
		}
		else {
			Camera.main.GetComponent<Camera>().fieldOfView=Core.get_instance().fov*(2f/3f);
		}
	}

	public void init_links(GameObject parent, bool finder_mode) {
		// In finder mode only finder links are built and the others are removed. Outside finder
		// mode the reverse applies.
		foreach(VrplayerLinkLevel link in DataManager.get_instance().link_levels.Where(l => l.vrplayer_scene_level_id==vrplayer_scene_level_id)) {
			if(finder_mode) {
				if(link.finder_mode) {
					link.create(parent);
				}
				else {
					link.destroy();
				}
			}
			else if(link.finder_mode) {
				link.destroy();
			}
			else {
				link.create(parent);
			}
		}
	}

	/// <summary>
	/// For Sphere geometry this hides the renderer of the object named "Plain"; for any other
	/// geometry it hides the one named "Sphere".
	/// </summary>
	private void turnoff_other_geometries() {
		if(geometry=="Sphere") {
			GameObject plane=GameObject.Find("Plain");
			plane.GetComponent<Renderer>().enabled=false;
		}
		else {
			GameObject plane=GameObject.Find("Sphere");
			plane.GetComponent<Renderer>().enabled=false;
		}
	}

	public void init_audio(string audio) {
		// With commentary off, no audio object is created, so stop_scene_commentray has nothing to
		// destroy.
		if(!Core.get_instance().audio_commentary) {
			return;
		}
		audio_object=new GameObject("audio");
		AudioSource source=audio_object.AddComponent<AudioSource>();
		string language="arabic"; if(Core.get_instance().english) {language="english";}
		// In English with audio "intro", the path is "Sounds/scene/audio/english/intro". Otherwise
		// the "arabic" folder is used.
		string path="Sounds/scene/audio/"+language+"/"+audio;
		// An already played path leaves a silent, stopped audio object in place.
		if(played_audios.Contains(path)) {
			source.Stop();
			return;
		}
		AudioClip clip=Resources.Load(path) as AudioClip;
		if(clip!=null) {
			played_audios.Add(path);
			source.clip=clip;
			source.loop=false;
			source.Play();
		}
		else {
			source.Stop();
		}
	}

	public void init_music(string music_path) {
		// A single "music" object, found by name, persists across scene loads. Loop and volume are
		// set again on every call.
		GameObject music_object=GameObject.Find("music");
		if(music_object==null) {
			music_object=new GameObject("music");
			music_object.AddComponent<AudioSource>();
			GameObject.DontDestroyOnLoad(music_object);
		}
		AudioSource source=music_object.GetComponent<AudioSource>();
		source.loop=loop;
		source.volume=music_volume;
		AudioClip clip=Resources.Load(music_path) as AudioClip;
		if(clip!=null) {
			if(source.clip==null) {
				source.clip=clip;
			}
			else if(source.clip.name != Path.GetFileName(music_path)) {
				source.clip=clip;
			}
			if(!source.isPlaying) {
				source.Play();
			}
		}
		else {
			// A missing clip stops whatever music was playing.
			source.Stop();
		}
	}

	private void init_home() {
		// A value of 0 adds no button. The button sits 500 units below the viewer; a value above
		// 1000 goes home, and any other value goes to that scene id.
		if(home>0) {
			Vector3 position=new Vector3(0, -500, 0);
			home_object=FocusButtonUtil.create_focus_button(
				position,
				target => {
					if(home>1000) {
						go_home();
					}
					else {
						go(home);
					}
				},
				2,
				100,
				"Prefabs/FocusButtonVrplayerHome",
				false,
				null,
				null,
				false
			);
		}
	}

	/// <summary>
	/// is_timeout makes the timeout fire at most once after each init_timeout.
	/// </summary>
	private bool is_timeout=false;
	private int start_time=0;

	public void init_timeout() {
		is_timeout=false;
		start_time=TimeUtils.now_in_milliseconds();
	}

	public void on_update() {
		// timeout is in seconds and is compared in milliseconds, so a timeout of 30 fires after
		// 30000 ms. A value of 0 disables it.
		if(!is_timeout && timeout>0 && TimeUtils.elapsed_in_milliseconds(start_time) > timeout*1000) {
			is_timeout=true;
			// As with home, an id above 1000 means returning home, after Core's defaults are
			// restored.
			if(timeout_scene_level_id>1000) {
				Core.get_instance().restore_default();
				go_home();
			}
			else {
				go(timeout_scene_level_id);
			}
		}
	}

	public void stop_scene_commentray() {
		if(audio_object!=null) {
			UnityEngine.Object.Destroy(audio_object);
		}
	}

	public void destroy_home() {
		if(home_object!=null) {
			UnityEngine.Object.Destroy(home_object);
		}
	}

	/// <summary>
	/// Stops the commentary, destroys this scene's links and home button, then resets Core's link
	/// and hotspot state.
	/// </summary>
	public void destroy() {
		if(type=="movie") {
		}
		stop_scene_commentray();
		foreach(VrplayerLinkLevel link in DataManager.get_instance().link_levels.Where(l => l.vrplayer_scene_level_id==vrplayer_scene_level_id)) {
			link.destroy();
		}
		destroy_home();
		Core.get_instance().reset_link_and_hotspot();
	}

	/// <summary>
	/// Uses the same x and y to uv mapping as link creation, but against the active scene, at a
	/// default radius of 500.
	/// </summary>
	public static Vector3 get_spherical_position(float x, float y, float z=500) {
		VrplayerSceneLevel scene_level=VrplayerSceneLevel.get_active();
		float u=(x+scene_level.offset)/scene_level.width;
		float v=y/scene_level.height;
		return CardboardUtils.uv_to_spherical(z, u, v);
	}
}
