using System;
using UnityEngine;
using UnityEngine.UI;

public class FocusButtonUtil
{
	/// <summary>
	/// The prefab at the position, turned to face the viewer at the centre, with its gaze button filled in
	/// duration seconds.
	/// </summary>
	public static GameObject create_focus_button(Vector3 position, Action<GameObject> on_pressed, float duration, float size, string prefab, bool enable_debug,
		Action<GameObject, FocusData> on_active, Action<GameObject, FocusData> on_inactive, bool refocus)
	{
		GameObject button = GameObject.Instantiate(Resources.Load(prefab) as GameObject);
		button.transform.position = position;
		button.transform.rotation = Quaternion.Euler(-Mathf.Asin(position.y / position.magnitude) * Mathf.Rad2Deg, Mathf.Atan2(position.x, position.z) * Mathf.Rad2Deg, 0);

		FocusButtonBehaviour focus = button.GetComponent<FocusButtonBehaviour>();
		focus.speed = 1f / duration;
		focus.radius = size;
		focus.enable_debug = enable_debug;
		focus.on_pressed_action = on_pressed;
		focus.on_active_action = on_active;
		focus.on_inactive_action = on_inactive;
		focus.refocus = refocus;
		return button;
	}
	//----------------------------------------------
	/// <summary>
	/// A gaze button with an icon and a text under the parent; pressing it raises the event with data.
	/// </summary>
	public static GameObject create_generic_button(Vector3 position, float duration, float focus_size, string icon_path, Vector3 scale, string event_name,
		string text, int font_size, GameObject parent, string data, object owner)
	{
		GameObject button = create_focus_button(position, target => {
			EventManager.get_instance().execute(event_name, data);
		}, duration, focus_size, "Prefabs/FocusButtonGeneric", false, null, null, false);

		if (parent != null)
		{
			button.transform.parent = parent.transform;
		}
		// The scale sizes the icon and the text; the collider on the root keeps its radius of focus_size.
		foreach (Transform child in button.transform) child.localScale = scale;
		button.transform.Find("Icon").GetComponent<Renderer>().material.mainTexture = Resources.Load(icon_path) as Texture;
		Text label = button.transform.Find("Text").GetComponent<Text>();
		label.text = text;
		label.fontSize = font_size;
		return button;
	}
}
