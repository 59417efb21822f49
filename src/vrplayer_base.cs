using UnityEngine;

/// <summary>
/// Base for the player's scenes: engine messages call the virtual on_* methods, and the navigation events
/// that every scene may raise are handled here.
/// </summary>
public class vrplayer_base : MonoBehaviour {
	public Cardboard cardboard;

	void Awake() {
		on_awake();
	}

	void Start() {
		on_start();
	}

	void Update() {
		on_update();
	}

	void OnDestroy() {
		on_destroy();
	}

	public virtual void on_awake() {
		GameObject rig = GameObject.Find("CardboardMain");
		if(rig != null) {
			cardboard = rig.GetComponent<Cardboard>();
		}

		// A mode switch and a scene level that is not an image rebuild the cinema.
		EventManager.get_instance().add_callback("on_cinema", (data) => {
			Router.get_instance().nagivate("vrplayer_cinema");
		});

		EventManager.get_instance().add_callback("on_main", (data) => {
			Router.get_instance().nagivate("vrplayer_cinema");
		});

		// A chosen file or a movie in the list plays in the cinema.
		EventManager.get_instance().add_callback("on_path_changed", play);
		EventManager.get_instance().add_callback("on_movie_button", play);

		EventManager.get_instance().add_callback("on_prepare", (data) => {
			Router.get_instance().nagivate("vrplayer_home");
		});

		// An image scene level is shown in place.
		EventManager.get_instance().add_callback("on_link", (data) => {
			VrplayerSceneLevel.get_active().apply(GameObject.Find("root"), Core.get_instance().finder_mode);
		});
	}

	public virtual void on_start() {
	}

	public virtual void on_update() {
	}

	public virtual void on_destroy() {
	}

	void play(object path) {
		Core.get_instance().active_movie_path = (string)path;
		Router.get_instance().nagivate("vrplayer_cinema");
	}
}
