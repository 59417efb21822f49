/*
 * On start, resets Core settings, starts Rollbar, stops the "music" object's audio if that object
 * exists, and shows an ad. The ad is hidden on destroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



using DG.Tweening;

public class vrplayer_home : vrplayer_base {

	public override void on_start() {
		
		base.on_start();

		Core.get_instance().reset_settings();

		Core.get_instance().init_rollbar();

		stop_music();
		GoogleAdUtils.show();
	}

	void stop_music(){
		GameObject music_objcet = GameObject.Find("music");
		
		if(music_objcet != null){
			AudioSource source = music_objcet.GetComponent<AudioSource>();
			source.Stop();
		}
	}

	void OnDestroy () {
		GoogleAdUtils.hide();
	}
}
