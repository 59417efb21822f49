/*
 * Debug GUI with two stacked 200-pixel buttons that step the device volume up or down through
 * IntentPlugin.
 */
using UnityEngine;


public class IntentPluginTest : MonoBehaviour
{
	void OnGUI()
	{
		if (GUI.Button(new Rect(10f, 10f, 200f, 200f), "Raise"))
		{
			IntentPlugin.get_instance().volume_raise();
		}

		if (GUI.Button(new Rect(10f, 210f, 200f, 200f), "Lower"))
		{
			IntentPlugin.get_instance().volume_lower();
		}
	}
}
