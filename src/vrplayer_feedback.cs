/*
 * Sends the text of the feedback_text field when the send event fires. Non-empty text shows the
 * loading icon and hides the button. It is saved to Parse when a current installation exists, and
 * reported to Rollbar. Once more than 1000 ms have passed, on_update navigates to the completed
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



using DG.Tweening;
using Parse;

public class vrplayer_feedback : vrplayer_base {
	GameObject loading_icon;
	GameObject on_feedback_send_button;

	bool send_clicked = false;
	int send_clicked_time;

	public override void on_awake(){
		base.on_awake();
	}

	public override void on_start() {
		base.on_start();

		init();
	}

	public override void on_update() {
		base.on_update();

		if(send_clicked == true && TimeUtils.elapsed_in_milliseconds(send_clicked_time) > 1000){
			next();
		}
	}

	void init(){
		init_events();
		init_game_objects();
	}

	void init_events()
	{
		EventManager.get_instance().add_callback("on_feedback_send" , on_feedback_send);
	}

	void init_game_objects(){
		loading_icon = GameObject.Find("loading");
		on_feedback_send_button = GameObject.Find("on_feedback_send");

		loading_icon.SetActive(false);
	}

	public void on_feedback_send(object data){
		Core.get_instance().active_feedback_text = GameObject.Find("feedback_text").GetComponent<UnityEngine.UI.Text>().text;

		// Empty text sends nothing and leaves the button visible.
		if(Core.get_instance().active_feedback_text != string.Empty){
			
			loading_icon.SetActive(true);	
			on_feedback_send_button.SetActive(false);

			string message = Core.get_instance().active_feedback_text;

			// The Parse save needs a current installation, but the Rollbar report is sent either
			// way.
			if(ParseInstallation.CurrentInstallation != null){
				save_to_parse(Core.get_instance().active_feedback_text);
			}

			Rollbar.get_instance().report_message(message,"info");
			
			send_clicked = true;
			send_clicked_time = TimeUtils.now_in_milliseconds();		
		}
	}

	void next(){
		Router.get_instance().nagivate("vrplayer_feedback_completed");
	}
		
	void save_to_parse(string message){
		var feedback = new Parse.ParseObject("Feedback");

		feedback["message"] = message;
		feedback["installation"] = ParseInstallation.CurrentInstallation;
		feedback["fixed"] = false;
		
		feedback.SaveAsync().ContinueWith(t => {
			Debug.Log (t.IsFaulted ? "Failure " + t.Exception.ToString() : "saved");
		});
	}
}
