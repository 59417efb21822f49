using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using simple_json;

namespace FacebookOperations
{
	/// <summary>
	/// Facebook sign-in and profile queries; keeps each loaded profile picture by user id.
	/// </summary>
	public class FacebookUtils
	{
		public Dictionary<string, Texture> pictures = new Dictionary<string, Texture>();

		static FacebookUtils instance = null;

		public static FacebookUtils get_instance()
		{
			if (instance == null)
			{
				instance = new FacebookUtils();
			}
			return instance;
		}

		//---

		public void login_with_init(Action on_completed, Action<string> on_failed)
		{
			// The SDK is initialized once, on the first sign-in.
			if (FB.IsInitialized)
			{
				login(on_completed, on_failed);
			}
			else
			{
				FB.Init(() => login(on_completed, on_failed));
			}
		}

		void login(Action on_completed, Action<string> on_failed)
		{
			FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, (FBResult result) => {
				if (result.Error != null || !FB.IsLoggedIn)
				{
					on_failed(result.Error ?? "cancelled");
				}
				else
				{
					on_completed();
				}
			});
		}

		//---

		/// <summary>
		/// A failed query is only logged: the callback runs once the profile and its picture are loaded.
		/// </summary>
		public void user(string query, Action<ParseUserIntegrated> callback)
		{
			FB.API(query, (FBResult result) => {
				if (result.Error != null)
				{
					Debug.Log("Facebook query failed: " + result.Error);
					return;
				}
				ParseUserIntegrated integrated_user = JsonFill.create<ParseUserIntegrated>(result.RawResult);
				FB.API(integrated_user.id + "/picture", (FBResult picture) => {
					if (picture.Texture != null)
					{
						pictures[integrated_user.id] = picture.Texture;
					}
					callback(integrated_user);
				});
			});
		}
	}
}
