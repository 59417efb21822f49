using UnityEngine;
using System;
using System.Net.Http;
using System.Text.Json.Nodes;

/// <summary>
/// Reports messages to Rollbar's item API at the endpoint that the settings name.
/// </summary>
public class Rollbar
{
	static HttpClient http = new HttpClient();

	string access_token = null;
	string environment = null;

	private Rollbar()
	{
	}

	protected static Rollbar instance = null;

	//---

	public void init(string access_token, string environment)
	{
		this.access_token = access_token;
		this.environment = environment;
	}

	/// <summary>
	/// Sends one item and waits for the answer; before init nothing is sent.
	/// </summary>
	public void report_message(string message, string level)
	{
		if(access_token == null)
		{
			Debug.Log("Rollbar: not initialized, message not sent: " + message);
			return;
		}
		JsonObject item = new JsonObject {
			["access_token"] = access_token,
			["data"] = new JsonObject {
				["environment"] = environment,
				["level"] = level,
				["platform"] = "client",
				["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				["body"] = new JsonObject { ["message"] = new JsonObject { ["body"] = message } }
			}
		};
		try
		{
			http.PostAsync(Settings.get("rollbar_endpoint"), new StringContent(item.ToJsonString(), System.Text.Encoding.UTF8, "application/json")).GetAwaiter().GetResult().EnsureSuccessStatusCode();
		}
		catch (Exception e)
		{
			Debug.Log("Rollbar: report failed: " + e.Message);
		}
	}

	public static Rollbar get_instance()
	{
		if(instance == null)
		{
			instance = new Rollbar();
		}
		return instance;
	}
}
