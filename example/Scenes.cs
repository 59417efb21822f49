// The start: does the engine's part. It builds each scene's objects, the ones that its scripts find by name or
// field, with the scene's scripts on them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Scenes whose script class has the scene's own name; each gets one object of that name
	/// carrying it, and none gets the Cardboard rig.
	/// </summary>
	static readonly string[] parse_scenes = {
		"parse_init", "parse_auth_selection", "parse_auth_email_login", "parse_auth_email_login_apply", "parse_auth_email_registration",
		"parse_auth_email_registration_apply", "parse_auth_email_reset", "parse_auth_email_reset_apply", "parse_auth_email_verification",
		"parse_auth_email_verification_apply", "parse_auth_logout_apply", "parse_auth_completed", "parse_login_facebook", "parse_auth_email_test",
		"EasyMovieTextureLoad", "EasyMovieTextureFinder", "IntentPluginTest", "IntentPluginTestGallery", "VRUtilsTest" };

	public static void build(string scene)
	{
		if (parse_scenes.Contains(scene)) {
			GameObject main = new GameObject(scene);
			// The name "scene, vrplayer" resolves the class of the same name in the vrplayer
			// assembly, for example the parse_init class for the parse_init scene.
			main.AddComponent(Type.GetType(scene + ", vrplayer"));
			// ParseUserIntegratedField looks up a user member by its object's name, so these text
			// names must match those members: registration gets name, email and password, login
			// gets email and password, reset gets email.
			foreach (string field in scene == "parse_auth_email_registration" ? new[] { "name", "email", "password" }
				: scene == "parse_auth_email_login" ? new[] { "email", "password" } : scene == "parse_auth_email_reset" ? new[] { "email" } : new string[0])
				text(field).gameObject.AddComponent<ParseUserIntegratedField>();
			// Sign-in that completes leads on to the vrplayer_home scene.
			if (main.GetComponent<parse_auth_completed>() is parse_auth_completed completed) completed.on_completed_scene = "vrplayer_home";
			return;
		}
		// These scenes also return before the rig below is built; only head_tracking makes one, to
		// hold the tracker on Head.
		switch (scene) {
			case "EasyMovieTexturePlay1":
				EasyMovieTexturePlay play = new GameObject(scene).AddComponent<EasyMovieTexturePlay>();
				play.path = "Helicopter.mp4";
				play.next_level = "EasyMovieTextureControl";
				return;
			case "EasyMovieTextureControl":
				new GameObject(scene).AddComponent<EasyMovieTextureControl>().path = "Home.mp4";
				return;
			case "head_tracking":
				head().AddComponent<CardboardEKFTracker>();
				return;
		}
		// The player's scenes: the Cardboard rig with the head and its camera.
		head();
		// Each branch below adds the texts and named objects its script finds, then the script
		// object itself.
		switch (scene) {
			case "vrplayer_finder":
				text("current_path_text");
				GameObject contents = new GameObject("contents");
				contents.AddComponent<RectTransform>();
				new GameObject(scene).AddComponent<vrplayer_finder>().contents_parent = contents;
				break;
			case "vrplayer_cinema":
				new GameObject("root");
				new GameObject("focus").AddComponent<Renderer>().gameObject.AddComponent<CenterBehaviour>();
				text("DebugText");
				text("SubtitleText");
				text("OverlayText");
				text("HotspotText");
				new GameObject("HotspotImage").AddComponent<RawImage>();
				GameObject cinema = new GameObject(scene);
				cinema.AddComponent<vrplayer_cinema>();
				cinema.AddComponent<LogUpdateBehaviour>();
				break;
			case "vrplayer_feedback":
				text("feedback_text");
				new GameObject("loading");
				new GameObject("on_feedback_send");
				new GameObject(scene).AddComponent<vrplayer_feedback>();
				break;
			case "vrplayer_feedback_completed":
				text("feedback_result_text");
				new GameObject(scene).AddComponent<vrplayer_feedback_completed>();
				break;
			default:
				// Any other scene name is taken as a class of the vrplayer assembly, as for the
				// sign-in scenes above, but with the rig built.
				new GameObject(scene).AddComponent(Type.GetType(scene + ", vrplayer"));
				break;
		}
	}

	/// <summary>
	/// Program.run prints each text change under this object name, and its type command finds the
	/// text by the same name.
	/// </summary>
	static Text text(string name) => new GameObject(name).AddComponent<Text>();

	/// <summary>
	/// Builds the rig CardboardMain, its child Head and Head's child Main Camera; Program's look
	/// command rotates the object named Head.
	/// </summary>
	static GameObject head()
	{
		GameObject rig = new GameObject("CardboardMain");
		rig.AddComponent<Cardboard>();
		GameObject head = new GameObject("Head");
		head.AddComponent<CardboardHead>();
		head.transform.parent = rig.transform;
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.transform.parent = head.transform;
		return head;
	}
}
