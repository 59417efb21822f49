using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The movie list: in finder mode the current page of movies as gaze buttons.
/// </summary>
public class VrplayerCategory {
	public int page=0;
	public List<VrplayerMovie> movies=new List<VrplayerMovie>();
	private int page_size=6;
	private List<GameObject> buttons=new List<GameObject>();

	public void apply(GameObject parent, bool finder_mode) {
		foreach(GameObject button in buttons) {
			Object.Destroy(button);
		}
		buttons.Clear();
		if(!finder_mode) {
			return;
		}
		// Three columns and two rows around the front of the panorama.
		List<VrplayerMovie> shown=movies.Skip(page*page_size).Take(page_size).ToList();
		for(int i=0; i<shown.Count; i++) {
			VrplayerSceneLevel scene_level=VrplayerSceneLevel.get_active();
			float x=scene_level.width*0.75f-scene_level.offset+(i%3-1)*scene_level.width/16;
			float y=scene_level.height*(0.45f+(i/3)*0.1f);
			buttons.Add(shown[i].create(parent, x, y));
		}
	}
}
