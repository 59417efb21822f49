// Stand-in for the engine's Android player class: the current activity and messages from plug-ins to objects.
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static Activity currentActivity = new Activity();

		// Delivered on the next frame, as the engine does with a plug-in's message.
		public static void UnitySendMessage(string game_object_name, string method, string text) =>
			Engine.posted.Enqueue(() => GameObject.Find(game_object_name)?.SendMessage(method, text, SendMessageOptions.DontRequireReceiver));
	}

	public class Activity
	{
		public readonly object application_context = new object();
		public object getApplicationContext() => application_context;
	}
}
