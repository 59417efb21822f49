/*
 * Per-request MonoBehaviour that turns a saved thumbnail path into a Texture2D and passes it with
 * target to action, then destroys its own GameObject.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IntentPluginAsyncReceiver : MonoBehaviour
{
	public GameObject target;
	public Action <GameObject, Texture2D> action;
	static Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();


	public void on_post_execute(string saved_path)
	{
		string url = "file://" + saved_path;

		if (cache.ContainsKey(url))
		{
			if (action != null)
			{
				action(target, cache[url]);
			}
			Destroy(gameObject);
		}
		else
		{
			StartCoroutine("load_texture", url);
		}
	}


	IEnumerator load_texture(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		
		// Only a successful load with an action set is cached.
		if (action != null && www.error == null)
		{
			cache[url] = www.texture;
			action(target, www.texture);
		}

		Destroy(gameObject);
	}

}
