using UnityEngine;

using ex;

/// <summary>
/// Singleton with the player's state: stored settings, the player mode, what is playing and what the scene
/// shows.
/// </summary>
public class Core
{
	protected static Core instance = null;

	public CoreStorable storable;

	// Mirrored by CoreStorable
	public string current_finder_path = string.Empty;
	public VRUtils.VRHeadTrakingMode headtracking_mode;
	public float fov = 90;
	public bool use_distortion_correction = false;
	public bool use_sticky_screen = false;

	public VRUtils.VRType active_player_mode = VRUtils.VRType.Single;

	public string active_movie_path = string.Empty;
	public bool active_shared_movie = false;
	public bool finder_mode = false;
	public file_finder active_file_finder;
	public VrplayerCategory active_category = new VrplayerCategory();
	public int active_vrplayer_scene_level_id = default_scene_level_id;
	public string active_feedback_text = string.Empty;
	public FocusBehaviour focus_behaviour;

	public bool english = true;
	public bool audio_commentary = true;
	public bool dual_view = true;

	public string overlay_text = string.Empty;
	public float overlay_visibility = 0;
	public string hotspot_text = string.Empty;
	public string hotspot_image = string.Empty;
	public string hotspot_audio = string.Empty;
	public float hotspot_visiblity = 0;

	const int default_scene_level_id = 1;
	GameObject hotspot_audio_object;

	//---------------------------------------------------------------
	// Player mode: rows are the eye layouts (single, left-right, top-bottom), columns the screen shapes (flat,
	// half sphere, sphere).
	static VRUtils.VRType[,] modes = {
		{ VRUtils.VRType.Single, VRUtils.VRType.Single180, VRUtils.VRType.Spherical },
		{ VRUtils.VRType.LeftRight, VRUtils.VRType.LeftRight180, VRUtils.VRType.SphericalFacebookDual },
		{ VRUtils.VRType.TopBottom, VRUtils.VRType.TopBottom180, VRUtils.VRType.TopBottomSpherial },
	};

	int layout()
	{
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				if (modes[i, j] == active_player_mode) return i;
		return 0; // SphericalFacebook: a single sphere
	}

	int shape()
	{
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				if (modes[i, j] == active_player_mode) return j;
		return 2;
	}

	public void to_single() { active_player_mode = modes[0, shape()]; }
	public void to_leftright() { active_player_mode = modes[1, shape()]; }
	public void to_topbottom() { active_player_mode = modes[2, shape()]; }
	public void to_flat() { active_player_mode = modes[layout(), 0]; }
	public void to_hemi() { active_player_mode = modes[layout(), 1]; }
	public void to_sphere() { active_player_mode = modes[layout(), 2]; }

	public bool is_single() { return layout() == 0; }
	public bool is_leftright() { return layout() == 1; }
	public bool is_topbottom() { return layout() == 2; }
	public bool is_flat_screen() { return shape() == 0; }
	public bool is_hemi_screen() { return shape() == 1; }
	public bool is_sphere_screen() { return shape() == 2; }

	//---------------------------------------------------------------
	public void set_overlay_text(string text)
	{
		overlay_text = text;
		overlay_visibility = 1;
	}

	public void hotspot_audio_play()
	{
		if (hotspot_audio_object == null)
		{
			hotspot_audio_object = new GameObject("hotspot_audio");
			hotspot_audio_object.AddComponent<AudioSource>();
		}
		AudioSource source = hotspot_audio_object.GetComponent<AudioSource>();
		source.clip = Resources.Load("Sounds/scene/hotspot/" + hotspot_audio) as AudioClip;
		source.Play();
	}

	public Texture hotspot_texture()
	{
		return Resources.Load("Textures/scene/hotspot/" + hotspot_image) as Texture;
	}

	public void reset_link_and_hotspot()
	{
		overlay_text = string.Empty;
		overlay_visibility = 0;
		hotspot_text = string.Empty;
		hotspot_image = string.Empty;
		hotspot_audio = string.Empty;
		hotspot_visiblity = 0;
	}

	//---------------------------------------------------------------
	/// <summary>
	/// Back to the player's start: single flat mode, no movie list, the first page, the first scene level.
	/// </summary>
	public void reset_settings()
	{
		active_player_mode = VRUtils.VRType.Single;
		finder_mode = false;
		active_category.page = 0;
		active_vrplayer_scene_level_id = default_scene_level_id;
	}

	/// <summary>
	/// Back to the default presentation for the next viewer, whose commentaries play again.
	/// </summary>
	public void restore_default()
	{
		english = true;
		audio_commentary = true;
		dual_view = true;
		VrplayerSceneLevel.clear_played_audios();
	}

	public void init_rollbar()
	{
		Rollbar.get_instance().init(Settings.get("rollbar_access_token"), Settings.get("rollbar_environment"));
	}

	public void save_storable()
	{
		storable.save();
	}

	//---------------------------------------------------------------
	public static Core get_instance()
	{
		// The instance exists before the storable loads, since loading a missing file saves Core's values.
		if (instance == null)
		{
			instance = new Core();
			instance.storable = CoreStorable.load();
			instance.storable.populate();
		}
		return instance;
	}
}
