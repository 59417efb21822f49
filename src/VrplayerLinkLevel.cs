/*
 * Holds one clickable element of a scene level, which is matched to its scene by
 * vrplayer_scene_level_id, and builds or removes its GameObjects. create turns the stored x and y
 * into uv fractions using the owning scene level's offset, width and height. It then places one
 * object on a sphere, or one on each of four cube faces. The type field picks the builder: a scene
 * link, a hotspot, a generic event button or an image. init must run before a hotspot is activated
 * in Arabic mode, because it fills the expanded Arabic text that the hotspot shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




#pragma warning disable 0414
public class VrplayerLinkLevel {
	public int vrplayer_link_level_id=0;
	public int vrplayer_scene_level_id=0;
	public bool finder_mode=false;
	public string vr_mode;
	public float x=0;
	public float y=0;
	public string type;
	public int to=0;
	public string text;
	public string text_arabic;
	public int font_size=11;
	/// <summary>
	/// Stays null until init runs. It is read only when a hotspot activates and the English setting
	/// is off.
	/// </summary>
	private string text_arabic_expanded;
	public string image;
	public string audio;
	public string event_name;
	public string icon_path;
	public float duration=0;
	public float focus_size=0;

	private GameObject link_object = null;
	private List<GameObject> face_objects = new List<GameObject>();

	public void init() {
		text_arabic_expanded=ArabicTextUtil.get_text(text_arabic, RTLService.RTL.NumberFormat.English, false, 75);
	}

	/// <summary>
	/// Returns true when the current display mode is not the one named by vr_mode, or when vr_mode
	/// is "". For example, vr_mode "sphere" on a sphere screen returns false, so the link is not
	/// built. A null or unrecognised vr_mode also returns false.
	/// </summary>
	private bool should_create() {
		switch(vr_mode) {
			case "single": if(!Core.get_instance().is_single()) {return true;} break;
			case "leftright": if(!Core.get_instance().is_leftright()) {return true;} break;
			case "topbottom": if(!Core.get_instance().is_topbottom()) {return true;} break;
			case "flat": if(!Core.get_instance().is_flat_screen()) {return true;} break;
			case "hemi": if(!Core.get_instance().is_hemi_screen()) {return true;} break;
			case "sphere": if(!Core.get_instance().is_sphere_screen()) {return true;} break;
			case "": return true;
		}
		return false;
	}

	public void create(GameObject parent=null) {
		// This guard stops repeated create calls from making duplicate objects. After destroy,
		// Unity's overloaded null check treats the destroyed object as null, so the element can be
		// built again.
		if(link_object!=null) {
			return;
		}
		if(!should_create()) {
			return;
		}
		// Worked example: x=100, offset=50 and width=1000 give u=0.15. Then y=250 and height=500
		// give v=0.5.
		float u=(x+get_scene_level().offset)/get_scene_level().width;
		float v=y/get_scene_level().height;
		Vector3 position;
		if(get_scene_level().geometry=="Sphere") {
			position=CardboardUtils.uv_to_spherical(500, u, v);
			create_link_or_hotspot(position, parent, 35);
		}
		else {
			// On non-sphere geometry one object is made per cube face 0 to 3; link_object keeps
			// the last, and face_objects all four, so destroy removes them all.
			for(int i=0; i<4; i++) {
				position=CardboardUtils.uv_to_cube(700, i, u, v);
				create_link_or_hotspot(position, parent, 50);
				face_objects.Add(link_object);
			}
		}
	}

	/// <summary>
	/// A type that matches none of the cases leaves link_object unchanged. Hotspots ignore the size
	/// argument and always use 50.
	/// </summary>
	public void create_link_or_hotspot(Vector3 position, GameObject parent=null, float size=35) {
		switch(type) {
			case "link":
				link_object=create_link(position, size);
				break;
			case "hotspot":
				link_object=create_hotspot(position, 50);
				break;
			case "button":
				link_object=create_button(position, parent);
				break;
			case "image":
				link_object=create_image(position, parent);
				break;
		}
	}

	/// <summary>
	/// Activating the link destroys its button and switches to scene `to`. While the link has
	/// focus, the overlay shows that scene's title and its visibility is three times the focus
	/// fill, so a fill of 0.2 gives 0.6.
	/// </summary>
	private GameObject create_link(Vector3 position, float size=35) {
		return FocusButtonUtil.create_focus_button(
			position,
			target => {
				UnityEngine.Object.Destroy(target);
				VrplayerSceneLevel.go(to);
			},
			2,
			size,
			"Prefabs/FocusButtonVrplayerLink",
			false,
			(target, focus) => {
				// This assumes a scene level with id `to` exists, because its title is read
				// straight away.
				VrplayerSceneLevel scene_level=DataManager.get_instance().scene_levels
					.FirstOrDefault(s => s.vrplayer_scene_level_id==to);
				if(Core.get_instance().english) {
					Core.get_instance().overlay_text=scene_level.title;
				}
				else {
					Core.get_instance().overlay_text=ArabicTextUtil.get_text(scene_level.title_arabic);
				}
				Core.get_instance().overlay_visibility=focus.current_filling()*3;
			},
			(target, focus) => {
				Core.get_instance().overlay_visibility=focus.current_filling()*3;
			},
			false
		);
	}

	/// <summary>
	/// Activating the hotspot publishes the hotspot's text, image and audio to Core, shows the
	/// panel, plays the audio and stops the scene's commentary. It then enlarges its collider to
	/// four times the size, which is 200 with the default 50.
	/// </summary>
	private GameObject create_hotspot(Vector3 position, float size=50) {
		return FocusButtonUtil.create_focus_button(
			position,
			target => {
				if(Core.get_instance().english) {
					Core.get_instance().hotspot_text=text;
				}
				else {
					Core.get_instance().hotspot_text=text_arabic_expanded;
				}
				Core.get_instance().hotspot_image=image;
				Core.get_instance().hotspot_audio=audio;
				Core.get_instance().hotspot_visiblity=1;
				Core.get_instance().hotspot_audio_play();
				get_scene_level().stop_scene_commentray();
				target.GetComponent<SphereCollider>().radius=size+size*3;
			},
			2,
			size,
			"Prefabs/FocusButtonVrplayerHotspot",
			false,
			(target, focus) => {
			},
			(target, focus) => {
				// When focus drops, visibility can only fall, following the fill downward. A panel
				// already hidden below the fill is never raised here.
				if(Core.get_instance().hotspot_visiblity>focus.current_filling()) {
					Core.get_instance().hotspot_visiblity=focus.current_filling();
				}
			},
			true
		);
	}
	/// <summary>
	/// Hands the element's event name, icon, text and timing to the generic button builder, passing
	/// this element as its data.
	/// </summary>
	private GameObject create_button(Vector3 position, GameObject parent=null) {
		return FocusButtonUtil.create_generic_button(position, duration, focus_size, icon_path, new Vector3(6, 6, 6), event_name, text, font_size, parent, string.Empty, this);
	}
	private GameObject create_image(Vector3 position, GameObject parent=null) {
		GameObject image_object=FocusButtonUtil.create_focus_button(
			position,
			target => {
			},
			duration,
			focus_size,
			"Prefabs/FocusButtonVrplayerImage",
			false,
			(target, focus) => {
			},
			(target, focus) => {
			},
			true
		);
		// parent is required here, because its transform is read directly.
		image_object.transform.parent=parent.transform;

		// The prefab must contain the child path GameObject/Plane. The icon_path texture is loaded
		// from Resources onto that plane.
		GameObject image_plane_object=image_object.transform.Find("GameObject").Find("Plane").gameObject;
		image_plane_object.GetComponent<Renderer>().material.mainTexture=Resources.Load(icon_path) as Texture;

		apply_focus(image_object);
		return image_object;
	}

	/// <summary>
	/// Only acts when Core has a focus_behaviour. In that case the button must carry a
	/// FocusButtonDependOnOtherBehaviour component, which then gets linked to it.
	/// </summary>
	private void apply_focus(GameObject button) {
		if(Core.get_instance().focus_behaviour!=null) {
			FocusButtonDependOnOtherBehaviour focus_behaviour=button.GetComponent<FocusButtonDependOnOtherBehaviour>();
			focus_behaviour.focus_behaviour=Core.get_instance().focus_behaviour;
		}
	}

	/// <summary>
	/// Searches the scene levels again on every call, so create reads the list once per field it
	/// needs.
	/// </summary>
	private VrplayerSceneLevel get_scene_level() {
		return DataManager.get_instance().scene_levels.FirstOrDefault(s => s.vrplayer_scene_level_id==vrplayer_scene_level_id);
	}

	/// <summary>
	/// Destroys both the last-built object and every cube-face object. It then empties the list so
	/// a later create starts fresh.
	/// </summary>
	public void destroy() {
		if(link_object!=null) {
			UnityEngine.Object.Destroy(link_object);
		}
		foreach(GameObject face_object in face_objects) {
			if(face_object!=null) {
				UnityEngine.Object.Destroy(face_object);
			}
		}
		face_objects.Clear();
	}
}
