using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Http;

/// <summary>
/// Sends Google Analytics measurement-protocol hits to the endpoint that the settings name.
/// </summary>
public class GoogleAnalytics
{
	static HttpClient http = new HttpClient();

	private GoogleAnalytics()
	{
	}

	protected static GoogleAnalytics instance = null;

	//---

	/// <summary>
	/// Sends one screen view and waits for the answer; a failure is logged.
	/// </summary>
	public void LogScreen(string name)
	{
		Dictionary<string, string> hit = new Dictionary<string, string> {
			["v"] = "1",
			["tid"] = Settings.get("analytics_tracking_id"),
			["cid"] = SystemInfo.deviceUniqueIdentifier,
			["t"] = "screenview",
			["cd"] = name,
			["an"] = "vrplayer"
		};
		try
		{
			http.PostAsync(Settings.get("analytics_endpoint"), new FormUrlEncodedContent(hit)).GetAwaiter().GetResult().EnsureSuccessStatusCode();
		}
		catch (Exception e)
		{
			Debug.Log("GoogleAnalytics: screen view " + name + " failed: " + e.Message);
		}
	}

	public static GoogleAnalytics get_instance()
	{
		if(instance == null)
		{
			instance = new GoogleAnalytics();
		}
		return instance;
	}
}
