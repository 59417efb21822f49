/*
 * Lazily created singleton that forwards calls to static methods of an Android Java class through
 * AndroidJavaClass: path get and set, volume steps, gallery, image upload and thumbnail creation.
 * A thumbnail request may register an IntentPluginAsyncReceiver keyed by save_path.
 * on_post_execute_thumbnail looks that key up, removes it and hands the path to the receiver,
 * which loads the image and calls the caller's action.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

public class IntentPlugin
{
	
	private IntentPlugin(){
		intent_plugin_class = new AndroidJavaClass("com.elravex.intentplugin.IntentPlugin");
	}

	
	// InstanceParams

	AndroidJavaClass intent_plugin_class;
	/// <summary>
	/// Keyed by thumbnail save path; each entry waits for one completion.
	/// </summary>
	Dictionary<string, IntentPluginAsyncReceiver> async_receivers = new Dictionary<string, IntentPluginAsyncReceiver>();

	// Singleton

	protected static IntentPlugin instance = null;

	
	// Members

	public string get_path()
	{
		return (string)intent_plugin_class.CallStatic<string>("get_path");
	}


	public void set_path(string path)
	{
		intent_plugin_class.CallStatic("set_path", path);
	}


	public void volume_raise()
	{
		intent_plugin_class.CallStatic("volume_raise");
	}


	public void volume_lower()
	{
		intent_plugin_class.CallStatic("volume_lower");
	}


	public void create_and_save_thumbnail(string video_path,
	                                      string save_path,
	                                      bool require_micro = false,
	                                      bool async = false,
	                                      GameObject target = null,
	                                      Action <GameObject, Texture2D> action = null)
	{
		// The receiver is registered before either branch below, so the immediate completion for
		// an existing file can already find it.
		if (async)
		{
			GameObject receiver = new GameObject("async_receiver");
			IntentPluginAsyncReceiver pluginAsyncReceiver = receiver.AddComponent<IntentPluginAsyncReceiver>();
			pluginAsyncReceiver.target = target;
			pluginAsyncReceiver.action = action;
			// A second request for the same save_path replaces the earlier entry.
			async_receivers[save_path] = pluginAsyncReceiver;
		}

		// An existing thumbnail skips the native call and completes synchronously.
		if (File.Exists(save_path))
		{
			this.on_post_execute_thumbnail(save_path);
		}
		else
		{
			intent_plugin_class.CallStatic(
				"create_and_save_thumbnail",
				video_path,
				save_path,
				require_micro,
				async);
		}
	}
	

	public void upload_image(
		string url, 
		string image_path,
		string tags = "",
		string type = "private")
	{
		intent_plugin_class.CallStatic(
			"upload_image", 
			url, 
			image_path,
			tags,
			type);
	}

	
	public void open_gallery()
	{
		intent_plugin_class.CallStatic("open_gallery");
	}

	
	/// <summary>
	/// Completion entry point; a path with no registered receiver, as for non-async requests, is
	/// ignored. A receiver is called once and then leaves the map.
	/// </summary>
	public void on_post_execute_thumbnail(string save_path)
	{
		if (async_receivers.ContainsKey(save_path))
		{
			IntentPluginAsyncReceiver receiver = async_receivers[save_path];
			async_receivers.Remove(save_path);
			receiver.on_post_execute(save_path);
		}
	}


	public static IntentPlugin get_instance()
	{
		// The Java class is bound on the first call, not before.
		if (instance == null)
		{
			instance = new IntentPlugin();
		}
		
		return instance;
	}
}
