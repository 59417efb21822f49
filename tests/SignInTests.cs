/*
 * Walks the sign-in scenes by raising EventManager events, typing into Text fields and waiting for
 * Engine.scene to change, against a live backend that writes outgoing mail to files. sign_up and
 * new_email are shared with other test classes. link() reads mailed links from a folder named by
 * the "parse_mail_folder" setting, whose file names begin with a millisecond time, then the kind,
 * then the address.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Facebook.Unity;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SignInTests
{
	// Runs frames until the scene shows, then one more for its Start.
	static void go(string scene)
	{
		Host.until(() => Engine.scene == scene);
		Host.frames(1);
	}

	static void raise(string name, string scene)
	{
		// A frame runs before the event so that the current scene has finished its frame. The test
		// then waits for the target scene and its Start.
		Host.frames(1);
		EventManager.get_instance().execute(name);
		go(scene);
	}

	/// <summary>
	/// Sets the visible text of the named field. The scenes read their input from these Text
	/// objects, so this stands in for typing.
	/// </summary>
	static void type(string field, string text) => Host.find<Text>(field).text = text;

	static void to_email_login()
	{
		Host.start("parse_init");
		go("parse_auth_selection");
		raise("on_auth_email", "parse_auth_email_login");
	}

	// Signs up through the scenes and answers the scene it ends on.
	internal static string sign_up(string email)
	{
		to_email_login();
		raise("on_auth_email_registration", "parse_auth_email_registration");
		type("name", "Ann");
		type("email", email);
		type("password", "secret");
		Host.frames(1);
		EventManager.get_instance().execute("on_email_registration");
		// Sign-up ends on verification when it succeeds. It returns to selection when it is
		// refused, as the duplicate sign-up test shows.
		Host.until(() => Engine.scene is "parse_auth_email_verification" or "parse_auth_selection");
		return Engine.scene;
	}

	/// <summary>
	/// The GUID in "N" form gives every call a fresh address without hyphens. That keeps backend
	/// accounts apart across runs and keeps the first '-' in a mail file name after the time
	/// prefix.
	/// </summary>
	internal static string new_email() => "u" + Guid.NewGuid().ToString("N") + "@mail.example";

	// The link of the newest mail of this kind to this address, sent since the given time (ms).
	static string link(string kind, string email, long since = 0)
	{
		string folder = Path.Combine(Host.repository, Settings.get("parse_mail_folder"));
		string file = null;
		// Split('-')[0] is the time prefix, even for a kind such as "password-reset". Files sent
		// before since are dropped, Max takes the greatest remaining path, and the wait ends once
		// one exists.
		Host.until(() => (file = Directory.GetFiles(folder, "*-" + kind + "-" + email + ".txt")
			.Where(f => long.Parse(Path.GetFileName(f).Split('-')[0]) >= since).Max()) != null);
		return File.ReadAllLines(file).First(line => line.StartsWith("http"));
	}

	[Fact]
	public void selection_stores_the_auth_type_and_routes()
	{
		Host.start("parse_init");
		go("parse_auth_selection");
		raise("on_auth_email", "parse_auth_email_login");
		Assert.Equal("email", Core.get_instance().storable.auth_type);
		Router.get_instance().nagivate("parse_auth_selection");
		go("parse_auth_selection");
		EventManager.get_instance().execute("on_auth_facebook");
		Host.frames(1);
		// Choosing Facebook routes straight to the Facebook login scene within one frame and
		// records the auth type.
		Assert.Equal("parse_login_facebook", Engine.scene);
		Assert.Equal("facebook", Core.get_instance().storable.auth_type);
	}

	[Fact]
	public void sign_up_logs_in_and_sends_the_unverified_user_to_verification_a_duplicate_fails()
	{
		string email = new_email();
		Assert.Equal("parse_auth_email_verification", sign_up(email));
		Assert.Contains("scene: parse_auth_completed", Debug.lines);
		Assert.Equal(email, ParseUser.CurrentUser.Email);
		Assert.Equal("Ann", ParseUser.CurrentUser.Get<string>("name"));
		Assert.False(ParseUser.CurrentUser.Get<bool>("emailVerified"));
		// Signing up again with the same address is refused and lands back on selection.
		Assert.Equal("parse_auth_selection", sign_up(email));
	}

	[Fact]
	public void the_mailed_link_verifies_and_completion_saves_and_goes_home()
	{
		string email = new_email();
		sign_up(email);
		// Fetching the mailed link marks the address verified on the backend. The event that
		// follows then finds the user verified and goes home.
		new HttpClient().GetAsync(link("verification", email)).Result.EnsureSuccessStatusCode();
		raise("on_auth_email_verified", "vrplayer_home");
		Assert.True(ParseUser.CurrentUser.Get<bool>("emailVerified"));
		string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Storable.txt"));
		Assert.Contains("\"emailVerified\":true", saved);
		Assert.Contains(email, saved);
	}

	[Fact]
	public void login_with_a_wrong_password_returns_and_the_right_one_completes()
	{
		string email = new_email();
		sign_up(email);
		to_email_login();
		type("email", email);
		type("password", "wrong");
		// A wrong password shows the apply scene and then returns to the login scene. The right
		// password is then raised by hand, because the wait is for the completed scene.
		raise("on_auth_email_login", "parse_auth_email_login_apply");
		go("parse_auth_email_login");
		type("password", "secret");
		Host.frames(1);
		EventManager.get_instance().execute("on_auth_email_login");
		Host.until(() => Engine.scene == "parse_auth_completed");
		Assert.Equal(email, ParseUser.CurrentUser.Email);
	}

	[Fact]
	public void password_reset_mails_a_link_and_returns_to_login()
	{
		string email = new_email();
		sign_up(email);
		to_email_login();
		raise("on_auth_email_reset", "parse_auth_email_reset");
		type("email", email);
		raise("on_auth_email_reset", "parse_auth_email_reset_apply");
		go("parse_auth_email_login");
		Assert.Contains("request_password_reset", link("password-reset", email));
	}

	[Fact]
	public void logout_signs_out_and_shows_selection()
	{
		sign_up(new_email());
		Assert.NotNull(ParseUser.CurrentUser);
		Router.get_instance().nagivate("parse_auth_logout_apply");
		go("parse_auth_selection");
		Assert.Null(ParseUser.CurrentUser);
	}

	[Fact]
	public void facebook_signs_in_and_fills_the_user_and_refuses_without_an_account()
	{
		// The configured account is kept so that the refusal cases below can swap it out and
		// restore it.
		JsonObject account = (JsonObject)Settings.values["facebook_account"];
		ParseUser.LogOutAsync().Wait();
		Host.start("parse_init");
		go("parse_auth_selection");
		FB.IsLoggedIn = false;
		raise("on_auth_facebook", "vrplayer_home");
		ParseObject row = ParseObject.GetQuery("_User").GetAsync(ParseUser.CurrentUser.ObjectId).Result;
		Assert.Equal((string)account["id"], row.Get<string>("other_id"));
		Assert.Equal((string)account["name"], row.Get<string>("name"));
		Assert.Equal((string)account["email"], row.Get<string>("email"));
		Assert.EndsWith(account["id"] + "/picture", row.Get<string>("icon_url"));
		Assert.Equal("Test Viewer", Core.get_instance().storable.user.name);
		Assert.Equal("viewer@mail.example", Core.get_instance().storable.user.email);

		// Each refusal returns to the selection: no account, a token the backend refuses, a profile whose email another
		// user has.
		void refused(JsonObject named, bool logged_in)
		{
			Settings.values["facebook_account"] = named;
			try {
				FB.IsLoggedIn = logged_in;
				Router.get_instance().nagivate("parse_login_facebook");
				go("parse_login_facebook");
				go("parse_auth_selection");
			} finally {
				// The account is put back even when a wait times out, so later steps and tests see
				// the configured one.
				Settings.values["facebook_account"] = account;
			}
		}
		refused(null, false);
		// The refused token stays set for the rest of this test, including the email clash case.
		FB.AccessToken = "refused";
		ParseUser.LogOutAsync().Wait();
		refused(account, true);
		string taken = new_email();
		sign_up(taken);
		// A copy of the account whose email already belongs to the user just signed up, so signing
		// in with it is refused.
		JsonObject clash = (JsonObject)account.DeepClone();
		clash["email"] = taken;
		refused(clash, false);
	}

	[Fact]
	public void the_email_test_scene_runs_each_call_with_the_fixed_account_and_logs()
	{
		Host.start("parse_init");
		go("parse_auth_selection");
		Router.get_instance().nagivate("parse_auth_email_test");
		go("parse_auth_email_test");
		ParseUser.LogOutAsync().Wait();
		// The time is taken before any call, so link() only accepts a reset mail sent during this
		// test.
		long since = DateTimeOffset.Now.ToUnixTimeMilliseconds();
		Func<int> refusals = () => Debug.lines.FindAll(l => l.Contains("Account already exists")).Count;
		int before = refusals();
		EventManager.get_instance().execute("on_email_registration");
		// The fixed account may already exist from earlier runs. The first registration therefore
		// either signs in or logs the refusal, and the second one must be refused.
		Host.until(() => ParseUser.CurrentUser != null || refusals() > before);
		before = refusals();
		EventManager.get_instance().execute("on_email_registration");
		Host.until(() => refusals() > before);
		EventManager.get_instance().execute("on_email_login");
		Host.until(() => Debug.lines.Contains("tester@mail.example"));
		EventManager.get_instance().execute("on_email_password_reset");
		Host.until(() => Debug.lines.Contains("Password reset"));
		Assert.StartsWith("http", link("password-reset", "tester@mail.example", since));
	}
}
