using UnityEngine;

/// <summary>
/// focus is true while the centre of the view is on this object's collider.
/// </summary>
public class FocusBehaviour : MonoBehaviour
{
	public bool focus = false;

	void Update()
	{
		Collider collider = GetComponent<Collider>();
		focus = collider != null && FocusData.gazed(collider);
	}
}
