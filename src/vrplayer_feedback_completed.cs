/*
 * Shows, on the completion screen's result label, the feedback text that the feedback screen
 * stored in Core.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



using DG.Tweening;

public class vrplayer_feedback_completed : vrplayer_base {

	public override void on_awake(){
		base.on_awake();
	}

	public override void on_start() {
		base.on_start();

		init();
	}
	
	void init(){
		init_text();
	}

	void init_text(){
		GameObject.Find("feedback_result_text").GetComponent<UnityEngine.UI.Text>().text = Core.get_instance().active_feedback_text;
	}
}
