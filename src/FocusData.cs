using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// One gaze button's collider, whether the gaze is on it, and how far the gaze has filled it.
/// </summary>
public class FocusData
{
	public Collider collider;
	public bool hitted = false;
	public float speed;
	public bool refocus;
	public Action on_pressed;
	Action<FocusData> on_active;
	Action<FocusData> on_inactive;
	float filling = 0;

	public FocusData(Collider collider, Action on_pressed, Action<FocusData> on_active, Action<FocusData> on_inactive, float speed, bool refocus)
	{
		this.collider = collider;
		this.on_pressed = on_pressed;
		this.on_active = on_active;
		this.on_inactive = on_inactive;
		this.speed = speed;
		this.refocus = refocus;
	}
	//----------------------------------------------
	public static bool gazed(Collider collider)
	{
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		return Physics.RaycastAll(ray).Any(hit => hit.collider == collider);
	}
	//----------------------------------------------
	public void update()
	{
		hitted = gazed(collider);
		update_active();
	}
	//----------------------------------------------
	// The filling rises at the button's speed while the gaze is on it, and falls when the gaze leaves.
	public void update_active()
	{
		if (hitted)
		{
			filling = Mathf.Min(1, filling + speed * Time.deltaTime);
			on_active(this);
		}
		else if (filling > 0)
		{
			filling = Mathf.Max(0, filling - speed * Time.deltaTime);
			on_inactive(this);
		}
	}
	//----------------------------------------------
	public float current_filling()
	{
		return filling;
	}
	//----------------------------------------------
	public string debug_print()
	{
		return "hitted: " + hitted + " filling: " + filling;
	}
}
