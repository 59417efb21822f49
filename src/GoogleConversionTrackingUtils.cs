/*
 * Calls a static Java conversion-reporting method through Unity's Android bridge, passing the
 * application context, two ids, a value string and a flag.
 */
using UnityEngine;


public class GoogleConversionTrackingUtils
{
	static AndroidJavaObject AdWordsConversionReporter = new AndroidJavaClass("com.google.ads.conversiontracking.AdWordsConversionReporter");
	static AndroidJavaObject unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	/// <summary>
	/// Static initializers run in textual order, so unityPlayer is set before currentActivity reads
	/// from it.
	/// </summary>
	static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	public static void report_with_conversion_id ( string id1, string id2, string value, bool last = false )
	{
		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>( "getApplicationContext" );
		AdWordsConversionReporter.CallStatic( "reportWithConversionId", context, id1, id2, value, last );
	}
}
