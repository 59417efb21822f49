/*
 * Plays a movie on one or two screen models placed under the "root" object, and runs the viewer
 * controls around it. on_awake binds named events to handlers for playback, seating, screen
 * turning, head reset, list paging and mode changes. on_start finds the scene objects and calls
 * apply, which normalises the movie path, builds the screens, loads subtitles and opens a viewing
 * log. Each frame, on_update may re-align flat screens to the head, runs any head-reset countdown,
 * refreshes subtitle and overlay text, and saves one Parse "Movie" record once the player reports
 * a duration. The log is uploaded when the movie loops or the scene is destroyed.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


using System;
using System.IO;

using DG.Tweening;

public class vrplayer_cinema : vrplayer_base {
	/// <summary>
	/// Flat-screen scale along x and z. The y scale is size * 9 / 16, which is 8.4375 for 15 and
	/// gives a 16:9 face.
	/// </summary>
	float size = 15f;
	/// <summary>
	/// Distance along z at which flat screens are placed.
	/// </summary>
	float depth = 500f;
	/// <summary>
	/// Degrees the cardboard rig turns for each screen left, right, up or down event.
	/// </summary>
	float offset_rotation = 15f;

	/// <summary>
	/// Resources paths read by generate_screen_objects, which picks one model per eye for each
	/// player mode.
	/// </summary>
	string screen_single_model = "Models/screens/screen_single";

	string screen_left_model  = "Models/screens/screen_left";
	string screen_right_model = "Models/screens/screen_right";

	string screen_top_model = "Models/screens/screen_top";
	string screen_bottom_model = "Models/screens/screen_bottom";

	string half_sphere = "Models/screens/half_sphere";

	string half_sphere_left = "Models/screens/half_sphere_left";
	string half_sphere_right = "Models/screens/half_sphere_right";

	string half_sphere_top = "Models/screens/half_sphere_top";
	string half_sphere_bottom = "Models/screens/half_sphere_bottom";

	string sphere_model = "Models/screens/sphere";

	string sphere_top = "Models/screens/sphere_top";
	string sphere_bottom = "Models/screens/sphere_bottom";

	string sphere_box = "Models/screens/spherical_box";

	/// <summary>
	/// Becomes true once the movie record is saved or skipped. Until then on_update calls log_parse
	/// every frame.
	/// </summary>
	bool logged = false;

	CardboardHead head_component;

	GameObject root_object;
	GameObject head_object;

	float height;
	float forward_offset = 50f;
	float updown_offset = 50f;

	MediaPlayerCtrl control;

	/// <summary>
	/// Prefabs chosen for the current mode. play instantiates the per-eye screens from them.
	/// </summary>
	GameObject screen_left_original;
	GameObject screen_right_original;

	Subtitle subtitle;

	/// <summary>
	/// Live screen instances. play reuses them while both exist and rebuilds them otherwise.
	/// </summary>
	GameObject screen_left;
	GameObject screen_right;

	Text debug_text;
	Text subtitle_text;

	Text overlay_text;
	Text hotspot_text;
	RawImage hotspot_image;

	string active_subtitle = string.Empty;

	/// <summary>
	/// Set by apply and copied into both the viewing log and the movie record.
	/// </summary>
	string _path = string.Empty;
	string _mode = string.Empty;

	//logging

	bool head_reset_start = false;

	/// <summary>
	/// Countdown state for a requested head reset: start time in ms, remaining ms, and the 5000 ms
	/// length.
	/// </summary>
	int head_reset_start_time = 0;
	int head_reset_time = 0;
	int head_reset_duration = 5000;

	/// <summary>
	/// Head rotation seen at the previous auto-reset check, used to measure how far the head turned
	/// in one frame.
	/// </summary>
	Quaternion last_head_rotation = Quaternion.identity;

	/// <summary>
	/// Guards logging_start so that one Log is built per playback, until logging_complete clears
	/// the flag.
	/// </summary>
	bool is_logging_started = false;
	int start_logged_time;

	Log logging = new Log();
	/// <summary>
	/// Samples are taken at least logging_interval ms apart, measured from last_logged_time.
	/// </summary>
	int last_logged_time = -1;
	int logging_interval = 1000;

	public override void on_awake() {
		base.on_awake();

		// Each handler is registered by event name, so these strings must match the names the UI
		// executes.
		EventManager.get_instance().add_callback("on_play" , (data) => {
			on_play(data);
		});

		EventManager.get_instance().add_callback("on_forward" , (data) => {
			on_forward(data);
		});

		EventManager.get_instance().add_callback("on_rewind" , (data) => {
			on_rewind(data);
		});

		EventManager.get_instance().add_callback("on_volume_raise" , (data) => {
			on_volume_raise(data);
		});

		EventManager.get_instance().add_callback("on_volume_lower" , (data) => {
			on_volume_lower(data);
		});

		EventManager.get_instance().add_callback("on_seat_foward" , (data) => {
			on_seat_foward(data);
		});

		EventManager.get_instance().add_callback("on_seat_back" , (data) => {
			on_seat_back(data);
		});

		EventManager.get_instance().add_callback("on_seat_up" , (data) => {
			on_seat_up(data);
		});

		EventManager.get_instance().add_callback("on_seat_down" , (data) => {
			on_seat_down(data);
		});

		EventManager.get_instance().add_callback("on_screen_right" , (data) => {
			on_screen_right(data);
		});

		EventManager.get_instance().add_callback("on_screen_left" , (data) => {
			on_screen_left(data);
		});

		EventManager.get_instance().add_callback("on_screen_up" , (data) => {
			on_screen_up(data);
		});

		EventManager.get_instance().add_callback("on_screen_down" , (data) => {
			on_screen_down(data);
		});

		EventManager.get_instance().add_callback("on_head_reset" , (data) => {
			on_head_reset(data);
		});

		// Paging changes the active category's page and redraws the list under root for the
		// current finder mode.
		EventManager.get_instance().add_callback("on_page_next" , (data) => {
			Core.get_instance().active_category.page++;
			VrplayerSceneLevel.get_active().update_category(root_object,Core.get_instance().finder_mode);
		});

		EventManager.get_instance().add_callback("on_page_previous" , (data) => {
			Core.get_instance().active_category.page--;
			VrplayerSceneLevel.get_active().update_category(root_object,Core.get_instance().finder_mode);
		});

		// Flipping finder mode and re-running apply either tears down flat screens to show the
		// list, or rebuilds them.
		EventManager.get_instance().add_callback("on_toggle_movies_list" , (data) => {
			Core.get_instance().finder_mode = !Core.get_instance().finder_mode;
			apply(Core.get_instance().finder_mode);
		});

		// Each mode switch updates Core's player mode and then fires on_cinema.
		EventManager.get_instance().add_callback("on_to_single" , (data) => {
			Core.get_instance().to_single();
			EventManager.get_instance().execute("on_cinema",null);
		});

		EventManager.get_instance().add_callback("on_to_left_right" , (data) => {
			Core.get_instance().to_leftright();
			EventManager.get_instance().execute("on_cinema",null);
		});

		EventManager.get_instance().add_callback("on_to_top_bottom" , (data) => {
			Core.get_instance().to_topbottom();
			EventManager.get_instance().execute("on_cinema",null);
		});

		EventManager.get_instance().add_callback("on_to_flat" , (data) => {
			Core.get_instance().to_flat();
			EventManager.get_instance().execute("on_cinema",null);
		});

		EventManager.get_instance().add_callback("on_to_180", (data) => {
			Core.get_instance().to_hemi();
			EventManager.get_instance().execute("on_cinema",null);
		});

		EventManager.get_instance().add_callback("on_to_360", (data) => {
			Core.get_instance().to_sphere();
			EventManager.get_instance().execute("on_cinema",null);
		});
	}

	public override void on_start() {
		base.on_start();

		// root holds the screens and is turned by head resets. Head supplies the rotation that
		// root copies.
		root_object = GameObject.Find("root");
		head_object = GameObject.Find("Head");

		head_component = head_object.GetComponent<CardboardHead>();

		overlay_text = GameObject.Find("OverlayText").GetComponent<Text>();
		hotspot_text = GameObject.Find("HotspotText").GetComponent<Text>();
		hotspot_image = GameObject.Find("HotspotImage").GetComponent<RawImage>();

		Core.get_instance().reset_link_and_hotspot();

		apply(Core.get_instance().finder_mode);

		// Every mode except Spherical starts with root turned to the current gaze.
		if (Core.get_instance().active_player_mode != VRUtils.VRType.Spherical) {
			do_head_reset();	
		}
	}

	public override void on_update() {
		base.on_update();

		// Sticky auto-alignment runs only on flat screens, while the countdown below runs in every
		// mode.
		if	(Core.get_instance().is_flat_screen()) {
		
			on_update_head_auto_reset();	
		}

		on_update_head_reset();

		update_subtitle();

		update_overlay();

		VrplayerSceneLevel.get_active().on_update();

		// Keeps retrying every frame until log_parse marks the movie as handled.
		if (logged == false) {
			log_parse();
		}
	}

	void apply(bool finder_mode){
		
		string path = Core.get_instance().active_movie_path;
		if(!path.Contains("://")){
			path = "file://" + path;
		}

		_path = path;
		_mode = Core.get_instance().active_player_mode.ToString();

		play(path,finder_mode);
		play_subtitle(path,finder_mode);

		VrplayerSceneLevel.get_active().apply(root_object,finder_mode);

		logging_start();
	}

	void play(string path,bool finder_mode){
		// In finder mode a flat screen gives way to the list, so its screens are destroyed. Other
		// modes keep playing.
		if(finder_mode && Core.get_instance().is_flat_screen()){
			destroy_screens();
		} else {
			// Unity compares destroyed objects equal to null, so screens removed by
			// destroy_screens are rebuilt here. Live screens are kept, and the movie is not
			// reloaded.
			if(screen_left != null && screen_right != null){
				return;
			}

			generate_screen_objects();

			Vector3 screen_position = Vector3.zero;
			Quaternion screen_rotation = Quaternion.identity;

			// Each screen sits on its eye's camera layer, so each half of a stereo source reaches
			// only its own eye.
			screen_left = GameObject.Instantiate(screen_left_original);
			screen_left.transform.parent = root_object.transform;
			screen_left.layer = CardboardEye.left_eye_layer_id;

			screen_right = GameObject.Instantiate(screen_right_original);
			screen_right.transform.parent = root_object.transform;
			screen_right.layer = CardboardEye.right_eye_layer_id;

			// Flat modes place the screen at z = depth, turned 180° about y. Only the left screen
			// gets a collider and focus tracking.
			if(Core.get_instance().active_player_mode == VRUtils.VRType.Single || Core.get_instance().active_player_mode == VRUtils.VRType.LeftRight || Core.get_instance().active_player_mode == VRUtils.VRType.TopBottom){
				screen_position = new Vector3(0,height,depth);
				screen_rotation = Quaternion.Euler(0,180,0);

				// With size 15 the scale is 15 × 8.4375 × 15.
				screen_left.transform.localScale = new Vector3(size,size * 9f/16f,size);
				screen_left.AddComponent<BoxCollider>();

				// The focus behaviour is shared through Core and the focus object's
				// CenterBehaviour. on_update_head_auto_reset reads its focus flag.
				Core.get_instance().focus_behaviour = screen_left.AddComponent<FocusBehaviour>();
				
				GameObject.Find("focus").GetComponent<CenterBehaviour>().focus_behaviour = Core.get_instance().focus_behaviour;

				screen_right.transform.localScale = new Vector3(size,size * 9f/16f,size);

			} else {
				// Other modes stay at the origin with identity rotation, scaled by 60 on every
				// axis.
				screen_left.transform.localScale = new Vector3(60f,60f,60f);
				screen_right.transform.localScale = new Vector3(60f,60f,60f);
			}

			screen_left.transform.rotation = screen_rotation;
			screen_left.transform.position = screen_position;

			screen_right.transform.rotation = screen_rotation;
			screen_right.transform.position = screen_position;

			// The movie loads onto screen_left, which then holds the MediaPlayerCtrl that the
			// playback handlers use.
			EasyMovieTextureManager.get_instance().load_and_play(path,true,true,screen_left,false);
			
			control = screen_left.GetComponent<MediaPlayerCtrl>();

			// The right screen shares the left's material, so one video texture feeds both eyes.
			screen_right.GetComponent<Renderer>().material = screen_left.GetComponent<Renderer>().material;

			control.on_loop = this.on_loop;
		}
	}

	/// <summary>
	/// The fields are not cleared here. play relies on destroyed objects comparing equal to null.
	/// </summary>
	void destroy_screens(){
		if(screen_left != null){
			Destroy(screen_left);
		}

		if(screen_right != null){
			Destroy(screen_right);
		}
	}

	void generate_screen_objects(){

		// Picks a model pair for each player mode. A mode with no case leaves the previous prefabs
		// in place.
		switch (Core.get_instance().active_player_mode)
		{

			case VRUtils.VRType.Single:
				screen_left_original = Resources.Load(screen_single_model) as GameObject;
				screen_right_original = Resources.Load(screen_single_model) as GameObject;

				break;

			case VRUtils.VRType.Single180:

				screen_left_original = Resources.Load(half_sphere) as GameObject;
                screen_right_original = Resources.Load(half_sphere) as GameObject;
                break;

           case VRUtils.VRType.LeftRight:
			   screen_left_original = Resources.Load(screen_left_model) as GameObject;
			   screen_right_original = Resources.Load(screen_right_model) as GameObject;

				break;

			case VRUtils.VRType.TopBottom:
				screen_left_original = Resources.Load(screen_top_model) as GameObject;
				screen_right_original = Resources.Load(screen_bottom_model) as GameObject;

				break;

			case VRUtils.VRType.Spherical:
				screen_left_original = Resources.Load(sphere_model) as GameObject;
				screen_right_original = Resources.Load(sphere_model) as GameObject;

				break;		

			case VRUtils.VRType.LeftRight180:
				screen_left_original = Resources.Load(half_sphere_left) as GameObject;
                screen_right_original = Resources.Load(half_sphere_right) as GameObject;
                break;

            case VRUtils.VRType.TopBottom180:
                screen_left_original = Resources.Load(half_sphere_top) as GameObject;
                screen_right_original = Resources.Load(half_sphere_bottom) as GameObject;
                break;

            case VRUtils.VRType.TopBottomSpherial:
				screen_left_original = Resources.Load(sphere_top) as GameObject;
				screen_right_original = Resources.Load(sphere_bottom) as GameObject;

				break;		
			case VRUtils.VRType.SphericalFacebook:
				screen_left_original = Resources.Load(sphere_box) as GameObject;
				screen_right_original = Resources.Load(sphere_box) as GameObject;

				break;
			case VRUtils.VRType.SphericalFacebookDual:
				screen_left_original = Resources.Load(sphere_box) as GameObject;
				screen_right_original = Resources.Load(sphere_box) as GameObject;

				break;

		}
	}

	void play_subtitle(string movie_path , bool finder_mode){

		debug_text = GameObject.Find("DebugText").GetComponent<Text>();
		subtitle_text = GameObject.Find("SubtitleText").GetComponent<Text>();

		string subtitle_path = string.Empty;

		if(movie_path.Contains("file://")){
			subtitle_path = Path.ChangeExtension(movie_path,".srt").Replace("file://",string.Empty);
		}	else {
			subtitle_path = movie_path;
		}

		if(File.Exists(subtitle_path)){
			string srt = File.ReadAllText(subtitle_path);
			subtitle = new Subtitle(srt);
		}
	}

	/// <summary>
	/// Returns the player's seek position, which update_subtitle passes to the subtitle lookup as
	/// ms.
	/// </summary>
	int get_current_time_ms(){
		return control.GetSeekPosition();
	}

	void update_subtitle(){
		// With no player (finder mode with a flat screen) the subtitle waits.
		if(subtitle != null && control != null){
			active_subtitle = subtitle.get_active_subtitle(get_current_time_ms());
			subtitle_text.text = active_subtitle;
		}
	}

	// The overlay and the hotspot show while their visibility is above 0, that visibility their strength.
	// Nothing lowers the overlay after set_overlay_text, so it falls to 0 over two seconds.
	void update_overlay(){
		Core core = Core.get_instance();
		core.overlay_visibility = Mathf.Max(0, core.overlay_visibility - Time.deltaTime / 2);
		overlay_text.text = core.overlay_visibility > 0 ? core.overlay_text : string.Empty;
		overlay_text.color = new Color(1, 1, 1, Mathf.Clamp01(core.overlay_visibility));

		hotspot_text.text = core.hotspot_visiblity > 0 ? core.hotspot_text : string.Empty;
		hotspot_text.color = new Color(1, 1, 1, Mathf.Clamp01(core.hotspot_visiblity));
		hotspot_image.texture = core.hotspot_visiblity > 0 ? core.hotspot_texture() : null;
		hotspot_image.color = hotspot_text.color;
	}

	/// <summary>
	/// Passes a jump target to the subtitle. With no subtitle loaded it does nothing.
	/// </summary>
	void sync_subtitle(int time){
		if(subtitle != null){
			subtitle.sync_time(time);
		}
	}

	void on_play(object data){

		// Any state other than PAUSED pauses, and only PAUSED resumes.
		if(control.m_CurrentState != MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED){
			control.Pause();
		} else {
			control.Play();
		}
	}

	/// <summary>
	/// Closes and uploads the finished log, may return to the list, then opens a fresh log.
	/// logging_complete must come first, or logging_start would skip as already started.
	/// </summary>
	void on_loop(MediaPlayerCtrl control){
		sync_subtitle(0);
		logging_complete();
		if(Core.get_instance().storable.show_list_on_finished == true){
			EventManager.get_instance().execute("on_toggle_movies_list",null);
		}
		logging_start();
	}

	void on_forward(object data){
		// Jumps a tenth of the duration: at 120000 with duration 600000 the target is 180000. The
		// subtitle is synced to the same target before the seek.
		sync_subtitle(control.GetSeekPosition() + control.GetDuration()/10);
		control.SeekTo(control.GetSeekPosition() + control.GetDuration()/10);
	}

	void on_rewind(object data){
		sync_subtitle(control.GetSeekPosition() - control.GetDuration()/10);
		control.SeekTo(control.GetSeekPosition() - control.GetDuration()/10);
	}

	void on_volume_raise(object data){
		IntentPlugin.get_instance().volume_raise();
	}

	void on_volume_lower(object data){
		IntentPlugin.get_instance().volume_lower();
	}


	/// <summary>
	/// Seat moves shift the main camera's local position by 50 units along z or y.
	/// </summary>
	void on_seat_foward(object data){
		Camera.main.transform.localPosition += new Vector3(0,0,forward_offset);
	}

	void on_seat_back(object data){
		Camera.main.transform.localPosition += new Vector3(0,0,-forward_offset);
	}

	void on_seat_up(object data){
		Camera.main.transform.localPosition += new Vector3(0,updown_offset,0);
	}

	void on_seat_down(object data){
		Camera.main.transform.localPosition += new Vector3(0,-updown_offset,0);
	}

	void on_screen_left(object data){
		// Turns the cardboard rig 15° per event: yaw for left and right, pitch for up and down.
		this.cardboard.transform.Rotate(0,offset_rotation,0);
	}

	void on_screen_right(object data){
		this.cardboard.transform.Rotate(0,-offset_rotation,0);
	}

	void on_screen_up(object data){	
		this.cardboard.transform.Rotate(offset_rotation,0,0);
	}

	void on_screen_down(object data){
		this.cardboard.transform.Rotate(-offset_rotation,0,0);
	}

	void on_head_reset(object data){
		// Starts a 5000 ms countdown. Requests made while it runs are ignored.
		if(head_reset_start == false){
			head_reset_start_time = TimeUtils.now_in_milliseconds();
			head_reset_time = head_reset_duration;
			head_reset_start = true;
		}
	}

	void on_update_head_reset(){
		if(head_reset_start){

			// The overlay shows whole seconds by integer division, so 3800 ms reads 3. Once the
			// remainder drops below zero the countdown ends and root is re-aligned.
			head_reset_time = head_reset_duration - TimeUtils.elapsed_in_milliseconds(head_reset_start_time);

			Core.get_instance().set_overlay_text("Head resets in \n" + head_reset_time/1000 + " seconds" );

			if(head_reset_time < 0){
				head_reset_time = 0;
				head_reset_start = false;

				Core.get_instance().set_overlay_text("Head angle is updated");

				do_head_reset();
			}
		}
	}

	void do_head_reset(){
		// Copies the head's world rotation to root, which carries the screens parented under it.
		root_object.transform.rotation = head_object.transform.rotation;
	}

	void on_update_head_auto_reset(){
		// Runs only with sticky screen on and no countdown running.
		if(!Core.get_instance().use_sticky_screen){
			return;
		}		

		if(head_reset_start){
			return;
		}

		float diff = Quaternion.Angle(last_head_rotation,head_object.transform.rotation);
		// Stored before the test, so each diff covers a single frame.
		last_head_rotation = head_object.transform.rotation;

		// Re-aligns when the screen has focus and the head turned less than 0.1° since the
		// previous check.
		if(Core.get_instance().focus_behaviour.focus && diff < 0.1f){
			do_head_reset();	
		}
	}

	//logging

	void logging_start(){
		// With no player (finder mode with a flat screen) there is nothing to log yet.
		if(control == null){
			return;
		}

		// Builds a Log once per playback with path, mode, device id, duration and UTC start time.
		// The name is the last path segment, such as a.mp4.
		if(!is_logging_started){
			is_logging_started = true;

			logging  = new Log();

			logging.s3_path = AWSUtils.get_instance().last_uploaded_s3_path;

			logging.path = _path;
			logging.name = string.Empty;

			logging.mode = _mode;

			logging.uuid = SystemInfo.deviceUniqueIdentifier;

			// Must run after play(), since control is set there.
			logging.duration = control.GetDuration();

			logging.created_at = DateUtils.to_safe_string(DateTime.UtcNow);

			string name = _path.Split('/').LastOrDefault();

			if(name != null){
				logging.name = name;
			}

			// Sample times count from start_logged_time, and sample spacing from last_logged_time.
			start_logged_time = TimeUtils.now_in_milliseconds();
			last_logged_time = TimeUtils.now_in_milliseconds();
		}
	}

	/// <summary>
	/// Adds a sample when at least 1000 ms have passed since the last one, stamped with ms since
	/// logging began.
	/// </summary>
	public void logging_update(){

		if(logging == null){ //not started
			return;
		}

		int logging_elapsed = TimeUtils.elapsed_in_milliseconds(last_logged_time); 

		if(logging_elapsed >= logging_interval){
			last_logged_time = TimeUtils.now_in_milliseconds();

			// Samples the head component's target when there is one, and otherwise the Head object
			// itself.
			if(head_component != null && head_component.target != null){
				logging.samples.Add(new Sample(TimeUtils.elapsed_in_milliseconds(start_logged_time),
					root_object.transform,head_component.target));
			} else {
				logging.samples.Add(new Sample(TimeUtils.elapsed_in_milliseconds(start_logged_time),
					root_object.transform,head_object.transform));
			}
		}
	}

	void logging_complete(){
		// Uploads first, then clears the flag so the next logging_start builds a new Log.
		logging_upload();
		is_logging_started = false;
	}

	void logging_upload(){
		if(logging == null){ //not started
			return;
		}

		// Writes the log as JSON to log.txt, uploads it as log/<UTC date>/<UTC time>_<device
		// id>.txt, then deletes the local file.
		string log_path = file_io_unity.get_instance().get_unity_path("log.txt");
		file_io_unity.get_instance().WriteText(log_path,simple_json.JsonFill.instance_to_json_string(logging));

		string s3_name = Path.Combine("log",Path.Combine(DateUtils.to_safe_date_string(DateTime.UtcNow),DateUtils.to_safe_string(DateTime.UtcNow) + "_" + SystemInfo.deviceUniqueIdentifier + ".txt"));

		AWSUtils.get_instance().upload(log_path,s3_name);

		File.Delete(log_path);
	}

	public override void on_destroy() {
		base.on_destroy();
		// Closing the scene uploads whatever the current log holds.
		logging_complete();
	}

	void log_parse(){

		// Shared movies are marked done without a record. Other movies wait for a player that
		// reports a positive duration, then save one Movie record.
		if(Core.get_instance().active_shared_movie){
			logged = true;
			return;
		}

		if(control == null){
			return;
		}

		if(control.GetDuration() <= 0){
			return;
		}

		var movie = new Parse.ParseObject("Movie");

		if(Parse.ParseInstallation.CurrentInstallation != null){
			movie["installation"] = Parse.ParseInstallation.CurrentInstallation;
		}

		movie["path"] = _path;

		string name = _path.Split('/').LastOrDefault();

		if(name != null){
			movie["name"] = name;
		}

		movie["mode"] = _mode;
		movie["duration"] = control.GetDuration();
		movie["width"] = control.GetVideoWidth();
		movie["height"] = control.GetVideoHeight();

		movie["s3_path"] = AWSUtils.get_instance().last_uploaded_s3_path;

		Movie temp = new Movie();
		temp.path = _path;

		movie["valid_url"] = temp.check_valid_url();

		// Saves the new object.
		// Notice that the SaveAsync call is done after the variable is
		// assigned with its new value.
		movie.SaveAsync().ContinueWith(t => {
			Debug.Log (t.IsFaulted ? "Failure " + t.Exception.ToString() : "saved");
		});
		
		// Marked done without waiting for the save. A failed save is only written to the debug
		// log.
		logged = true;
	}
}
