/*
 * Wraps the Parse backend for a Unity game: Facebook and email login, sign-up, password reset,
 * logout, file upload, cloud function calls, and generic queries that turn Parse objects into C#
 * types. One shared instance comes from get_instance. Most methods take success and failure
 * callbacks that run in a task continuation once the Parse call ends. Facebook login first goes
 * through FacebookUtils when needed and then exchanges the Facebook token for a Parse user.
 * Profile sync then fetches Graph fields and saves them onto that Parse user.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using FacebookOperations;




public class ParseUtils{
	private bool initalized = false;

	/// <summary>
	/// Set by login_with_facebook so the private Facebook callbacks can reach them; a second login
	/// call before the first finishes replaces them.
	/// </summary>
	private System.Action on_login_completed;
	private System.Action<string> on_login_failed;

	/// <summary>
	/// Set by the public update_user_by_integrated_user and read later by its private overload when
	/// the save task ends.
	/// </summary>
	private System.Action on_update_completed;
	private System.Action<string> on_update_failed;



	#region instance
	/// <summary>
	/// Created on the first get_instance call and reused after that.
	/// </summary>
	protected static ParseUtils instance = null;
	

	#endregion

	public bool is_initailzed() {
		return initalized;
	}

	public void set_initialized(bool status) {
		initalized = status;
	}

	/// <summary>
	/// When Facebook already reports a login, the Facebook step is skipped and the Parse login
	/// starts at once.
	/// </summary>
	public void login_with_facebook(System.Action on_login_completed,System.Action<string> on_login_failed) {
		this.on_login_completed  = on_login_completed;
		this.on_login_failed = on_login_failed;
		if(!FB.IsLoggedIn) {
			FacebookUtils.get_instance().login_with_init(facebook_login_completed,facebook_login_failed);			
		} else {
			facebook_login_completed();
		}
	}


	private void facebook_login_completed() {		
		// Trades the Facebook user id, access token and expiry for a Parse session, which makes
		// ParseUser.CurrentUser available to later calls.
		Task<ParseUser> login_task = ParseFacebookUtils.LogInAsync(FB.UserId, FB.AccessToken, FB.AccessTokenExpiresAt);
		login_task.ContinueWith(t => {		
			if (t.IsFaulted || t.IsCanceled) {
				// Failure goes through facebook_login_failed, which calls on_login_failed only
				// when it is not null.
				facebook_login_failed(t.Exception.ToString());
			} else {
				on_login_completed();
			}
		});
	
	}

	public void update_user_by_integrated_user(System.Action on_update_completed, System.Action<string> on_update_failed) {
		this.on_update_completed = on_update_completed;
		this.on_update_failed = on_update_failed;

		// The Graph response arrives as a ParseUserIntegrated and is passed to the private
		// overload below.
		FacebookUtils.get_instance().user("me?fields=id,email,first_name,gender,last_name,link,locale,name,timezone,updated_time,verified",update_user_by_integrated_user);

	}

	/// <summary>
	/// Expects a logged-in Parse user. It copies each Facebook field onto a key of that user and
	/// then saves the user to the server.
	/// </summary>
	private void update_user_by_integrated_user(ParseUserIntegrated integrated_user) {
		ParseUser currentUser = ParseUser.CurrentUser;		
		Debug.Log(" integrated_user.id:" + integrated_user.id);
		currentUser["other_id"] = integrated_user.id;

		currentUser.Email = integrated_user.email;
		currentUser["name"] = integrated_user.name;
		currentUser["first_name"] = integrated_user.first_name;
		currentUser["last_name"] = integrated_user.last_name;
		currentUser["gender"] = integrated_user.gender;
		currentUser["link"] = integrated_user.link;
		currentUser["locale"] = integrated_user.locale;		
		currentUser["timezone"] = integrated_user.timezone;
		currentUser["updated_time"] = integrated_user.updated_time;
		currentUser["verified"] = integrated_user.verified;	

		// The icon URL is the Graph picture address for this id and is set only when the id is not
		// empty.
		if(integrated_user.id != string.Empty) {
			currentUser["icon_url"] = "https://graph.facebook.com/" + integrated_user.id + "/picture";
		}
		
		// The profile is kept in local storage only when it belongs to the Facebook user who is
		// logged in.
		if(integrated_user.id == FB.UserId) {
			Debug.Log("FB.UserId is " + FB.UserId);
			Core.get_instance().storable.user = integrated_user;
		}

		currentUser.SaveAsync().ContinueWith(t => {	
			if (t.IsFaulted || t.IsCanceled) {
				on_update_failed(t.Exception.ToString());
			} else {
				on_update_completed();
			}
		});
	}

	public void update_integrated_user_by_user() {
		ParseUser currentUser = ParseUser.CurrentUser;		
		ParseUserIntegrated integrated_user = Core.get_instance().storable.user;		
		// Only the local storage is written here; nothing is sent to Parse.
		Core.get_instance().storable.save();
	}

	private void facebook_login_failed(string error) {
		if(on_login_failed != null) {
			on_login_failed (error);
		}
	}

	public void signup_with_email(System.Action on_success, System.Action<string> on_failure ) {
		ParseUser user = new ParseUser ();
		// The stored email is used as both the username and the email, so login_with_email can
		// later log in with that same email.
		user.Username = Core.get_instance().storable.user.email;
		user.Password = Core.get_instance().storable.user.password;
		user.Email = Core.get_instance().storable.user.email;

		Debug.Log (Core.get_instance().storable.user.email);

		
		user ["name"] = Core.get_instance().storable.user.name;
		

		var task = user.SignUpAsync();
		task.ContinueWith (t => {	
			if (t.IsFaulted || t.IsCanceled) {	
				on_failure(t.Exception.ToString());	
			} else {
				on_success();			
			}							
		});
	}

	public void login_with_email(System.Action on_success, System.Action<string> on_failure) {
		ParseUser.LogInAsync(Core.get_instance().storable.user.email,Core.get_instance().storable.user.password).ContinueWith (t => {						
				Debug.Log("login_with_email");
				if (t.IsFaulted || t.IsCanceled) {
					Debug.Log ("Failure");
					on_failure(t.Exception.ToString());					
				} else {
					Debug.Log("Success");
					on_success();
				}		
		});
	}

	public void email_reset(System.Action on_success, System.Action<string> on_failure) {
		Task resetRequestTask = ParseUser.RequestPasswordResetAsync(Core.get_instance().storable.user.email);
		resetRequestTask.ContinueWith (t => {						
				if (t.IsFaulted || t.IsCanceled) {
					on_failure(t.Exception.ToString());
				} else {
					on_success();
				}
		});
	}

	/// <summary>
	/// Returns false and sends the router to the verification screen when the locally stored user's
	/// emailVerified is false.
	/// </summary>
	public bool email_verification() {
		if(Core.get_instance().storable.get_user().emailVerified == false) {
			Router.get_instance().nagivate("parse_auth_email_verification");
			return false;
		}
		return true;
	}

	public void logout(System.Action on_success) {
		ParseUser.LogOutAsync().ContinueWith(t => {						
			// Runs whether or not the logout task faulted.
			on_success();		
		 });
	}

	public void file_upload(string path,System.Action<ParseFile> on_success,System.Action<string> on_failure ) {
		// The upload name is the last segment of the path, so "/tmp/a.png" gives "a.png". The
		// whole file is read into memory before the upload starts.
		string file_name = Path.GetFileName(path);
		byte[] data = File.ReadAllBytes(path);
		ParseFile file = new ParseFile(file_name,data);
		// The progress handler is empty, so upload progress is ignored.
		file.SaveAsync(new Progress<ParseUploadProgressEventArgs>((e) => {						
		})).ContinueWith(t => {
			if (t.IsFaulted || t.IsCanceled) {	
				Debug.Log("Failure " + t.Exception.ToString());
				on_failure(t.Exception.ToString());	
			} else {
				Debug.Log("Success:" + file.Url);
				on_success(file);			
			}
		});
	}

	public void save_current_user_to_file() {

	}

	/// <summary>
	/// With null options, or when "global" is missing or false, results are limited to rows whose
	/// "user" is the current user. For example, {"global": true, "limit": 10} returns at most 10
	/// rows from all users. Values are cast directly, so "limit" and "skip" must be boxed ints,
	/// "global" a bool and "startwith" values strings, or an InvalidCastException is thrown.
	/// </summary>
	private ParseQuery<ParseObject> build_query(string class_name,Dictionary<string,object> options) {
		ParseQuery<ParseObject> query = ParseObject.GetQuery(class_name);

		if(options != null) {		
			if(options.ContainsKey("global") == false) {
				query = query.WhereEqualTo("user", ParseUser.CurrentUser);
			} else {
				if((bool)options["global"] == false) {				
					query = query.WhereEqualTo("user", ParseUser.CurrentUser);
				}
			}
			
			if(options.ContainsKey("limit")) {
				query = query.Limit( (int)options["limit"] );
			}

			if(options.ContainsKey("skip")) {
				query = query.Skip((int)options["skip"]);
			}

			if(options.ContainsKey("equal")) {
				// If "equal" is not a Dictionary<string,object>, the as-cast gives null and the
				// foreach throws.
				var equals = options["equal"] as Dictionary<string,object>;
				foreach (var equal in equals) {
					query = query.WhereEqualTo(equal.Key,equal.Value);
				}			
			}

			if(options.ContainsKey("startwith")) {
				var equals = options["startwith"] as Dictionary<string,object>;
				foreach (var equal in equals) {
					query = query.WhereStartsWith(equal.Key,(string)equal.Value);
				}			
			}

			if(options.ContainsKey("order-by-descending")) {
				query = query.OrderByDescending((string)options["order-by-descending"]);
			}

		} else {
			query = query.WhereEqualTo("user", ParseUser.CurrentUser);
		}


		return query;
	}


	public Task<int> get_count<T>(Dictionary<string,object> options = null) where  T : new() {
		// An instance is needed only for its runtime type name, which is used as the Parse class
		// name. For value types the default value serves, so no constructor runs.
		T instance = default(T) != null ? default(T) : Activator.CreateInstance<T>();
		Type type = instance.GetType ();

		ParseQuery<ParseObject> query = build_query(type.Name,options);
		
		// The count is computed by the server with the same filters as get_list.
		return query.CountAsync();
	}	
	
	public Task get_list<T>(System.Action<List<T>> on_success, System.Action<string> on_failure, Dictionary<string,object> options = null) where  T : new()  {
		T instance = default(T) != null ? default(T) : Activator.CreateInstance<T>();
		Type type = instance.GetType ();

		ParseQuery<ParseObject> query = build_query(type.Name,options);
		
		// The continuation returns the finished task, so the returned Task completes only after
		// on_success or on_failure has run.
		return query.FindAsync().ContinueWith(t => {						
				if (t.IsFaulted || t.IsCanceled) {
					Debug.Log ("Failure get_list: " + t.Exception.ToString());
					on_failure(t.Exception.ToString());					
				} else {
					List<T> list = new List<T>();			
					Debug.Log("Success get_list: ");				
					foreach (var parse_object in t.Result) {
						T target = parse_object.to_instance<T>();
						list.Add(target);								
					}			
					on_success(list);
				}
				return t;	
		});
		
	}	

	public Task get<T>(ParseObject target,System.Action<T> on_success) where  T : new() {
		T instance = default(T) != null ? default(T) : Activator.CreateInstance<T>();
		Type type = instance.GetType ();
		ParseQuery<ParseObject> query = ParseObject.GetQuery(type.Name);		
		// There is no failure callback. If GetAsync faults, reading t.Result throws inside the
		// continuation, so the returned task faults and on_success is not called.
		return query.GetAsync(target.ObjectId).ContinueWith(t => {
			
			T t2 = t.Result.to_instance<T>();
    		
    		if(on_success != null) {        
       			on_success(t2);      
	   		}  

		});
	}

	public void get<T>(System.Action<T> on_success,System.Action<string> on_failure) where  T : new()  {
		T instance = default(T) != null ? default(T) : Activator.CreateInstance<T>();
		Type type = instance.GetType ();

		// Uses only the current-user filter and skips build_query options. The first matching row
		// is returned.
		ParseQuery<ParseObject> query = ParseObject.GetQuery(type.Name).WhereEqualTo("user", ParseUser.CurrentUser);
		
		query.FindAsync().ContinueWith(t => {						
				if (t.IsFaulted || t.IsCanceled) {
					Debug.Log ("Failure " + t.Exception.ToString());
					on_failure(t.Exception.ToString());
				} else {
					Debug.Log("Success");
					if(t.Result.Count() > 0) {
						T target = t.Result.First().to_instance<T>();
						on_success(target);
					} else {
						// An empty result counts as failure and reports the fixed string
						// "no_method".
						on_failure("no_method");
					}
					
				}
		});
	}
	
	public Task<IDictionary<string,object>> call_funciton(string function_name, Dictionary<string,object> options = null) {		
		// A null options value is replaced with an empty dictionary, so the cloud function always
		// gets a parameter map.
		if(options == null) {
			options = new Dictionary<string,object>();
		}

		return ParseCloud.CallFunctionAsync<IDictionary<string, object>>(function_name, options);

				
	}

	#region  singleton
	public static ParseUtils get_instance(){
		if(instance == null){			
			instance = new ParseUtils();
		}
		return instance;
	}
	#endregion

}
