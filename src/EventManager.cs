/*
 * Dispatches named events through one lazily created shared instance. add_callback stores a single
 * Action per name, and execute runs the Action for that name with an optional data argument.
 * Before dispatching, execute reports most names as screens to Google Analytics.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class EventManager {

	private Dictionary<string, Action<object>> registered_actions=new Dictionary<string, Action<object>>();

	private EventManager() {}
	protected static EventManager instance=null;

	public void execute(string event_name, object data=null) {
		// Names containing "_start", and the exact name "on_file_object", skip the analytics call.
		// Every other name is logged, even when no callback is registered for it.
		if(!event_name.Contains("_start") && event_name != "on_file_object") {
			GoogleAnalytics.get_instance().LogScreen(event_name);
		}
		if(registered_actions.ContainsKey(event_name)) {
			registered_actions[event_name](data);
		}
		else {
		}
	}

	public void add_callback(string event_name, Action<object> action) {
		// Each name holds one callback, so a second registration for the same name replaces the
		// first.
		registered_actions[event_name]=action;
	}

	public static EventManager get_instance() {
		if(instance==null) {
			instance=new EventManager();
		}
		return instance;
	}
}
