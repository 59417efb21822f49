// Stand-in for the Facebook SDK (a sign-in service): signs in the account that settings.json names and answers its "me" queries.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// The answer to a login or graph call: Error is null on success.
	/// </summary>
	public class FBResult
	{
		public string Error;
		public string RawResult;
		public Texture2D Texture;
	}

	public static class FB
	{
		public static bool IsInitialized;
		public static bool IsLoggedIn;
		public static string UserId;
		public static string AccessToken;
		public static DateTime AccessTokenExpiresAt;

		public static void Init(Action on_init_complete)
		{
			IsInitialized = true;
			on_init_complete();
		}

		/// <summary>
		/// Signs in settings' facebook_account with a token the local parse-server accepts: hex HMAC-SHA256 of the id keyed by facebook_app_secret.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<FBResult> callback)
		{
			var account = Settings.values["facebook_account"] as JsonObject;
			if (account == null)
			{
				callback(new FBResult { Error = "No Facebook account is named in settings.json" });
				return;
			}
			UserId = (string)account["id"];
			byte[] key = Encoding.UTF8.GetBytes(Settings.get("facebook_app_secret"));
			AccessToken = Convert.ToHexStringLower(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(UserId)));
			AccessTokenExpiresAt = DateTime.UtcNow.AddDays(60);
			IsLoggedIn = true;
			callback(new FBResult { RawResult = new JsonObject { ["user_id"] = UserId, ["access_token"] = AccessToken }.ToJsonString() });
		}

		/// <summary>
		/// Answers "me..." with the account's fields as JSON and ".../picture" with a blank 50x50 picture.
		/// </summary>
		public static void API(string query, Action<FBResult> callback)
		{
			var account = Settings.values["facebook_account"] as JsonObject;
			string path = query.TrimStart('/');
			if (!IsLoggedIn || account == null)
			{
				callback(new FBResult { Error = "Not signed in" });
			}
			else if (path.Contains("/picture"))
			{
				callback(new FBResult { Texture = new Texture2D(50, 50) });
			}
			else if (path.StartsWith("me"))
			{
				callback(new FBResult { RawResult = account.ToJsonString() });
			}
			else
			{
				callback(new FBResult { Error = "Unsupported query: " + query });
			}
		}
	}
}
