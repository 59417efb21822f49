/*
 * Calls logging_update on the sibling vrplayer_cinema component in LateUpdate each frame.
 */
using UnityEngine;

public class LogUpdateBehaviour : MonoBehaviour {

	vrplayer_cinema cinema;

	void Start() {
		cinema=gameObject.GetComponent<vrplayer_cinema>();
	}

	void LateUpdate () {
		if(cinema!=null) {
			cinema.logging_update();
		}
	}
}
