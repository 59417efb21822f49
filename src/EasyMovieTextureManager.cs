/*
 * Keeps one lazily created instance that builds video players on renderers and tracks the reusable
 * ones by path. load does the work: it sets a placeholder material, adds a new MediaPlayerCtrl,
 * and registers reusable objects in two dictionaries that are filled together. Registered objects
 * outlive scene loads and are driven by play, stop, standby, is_ready, is_end and on_gui until
 * on_destroy empties both maps. load_and_play makes one-off players that are never registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class EasyMovieTextureManager
{
	/// <summary>
	/// Both maps always hold the same keys, since only the reuse branch of load writes them and
	/// on_destroy clears them together.
	/// </summary>
	Dictionary<string, GameObject> loaded_movies = new Dictionary<string, GameObject> ();
	Dictionary<string, MediaPlayerCtrl> loaded_movie_players = new Dictionary<string, MediaPlayerCtrl> ();

	private EasyMovieTextureManager ()
	{
	}

	protected static EasyMovieTextureManager	instance = null;
	public Material load_and_play(string path, bool loop = true, bool autoplay = true, GameObject target = null, bool white = false)
	{
        bool support_rockchip = false;
        Debug.Log("EasyMovieTextureManager:"+ path); 
        // reuse is false here, so each call adds a new player and registers nothing, and the
        // path-based methods below will not see it.
        GameObject obj = load(path, loop, autoplay, false, target, white, support_rockchip);
		return obj.GetComponent<Renderer>().material;
	}
	/// <summary>
	/// Without a target a plane is made for the film. A reused load is registered under its path
	/// and kept across scenes, and loading that path again gives the same object; otherwise each
	/// call adds another MediaPlayerCtrl to target.
	/// </summary>
	public GameObject load(string path, bool loop = true, bool autoplay = true, bool reuse = true, GameObject target = null, bool white = false, bool support_rockchip = true)
	{
        // A registered path returns the stored object as it is, and loop, autoplay, target and the
        // other arguments of this call are ignored.
        if (reuse && loaded_movies.ContainsKey(path))
        {
            return loaded_movies[path];
        }
        GameObject obj = target;
        if (obj == null)
        {
            obj = GameObject.CreatePrimitive(PrimitiveType.Plane);
        }
        Material material = Resources.Load("Materials/UnlitTextureMaterial") as Material;
        Texture2D texture1 = null;
        // white picks both the placeholder texture and the tint color set below.
        if (white)
        {
            texture1 = Resources.Load("Textures/White") as Texture2D;
        }
        else
        {
            texture1 = Resources.Load("Textures/Black") as Texture2D;
        }
        Debug.Log("Texture:" + texture1);
        material.mainTexture = texture1;
        obj.GetComponent<Renderer>().material = material;
        obj.GetComponent<Renderer>().material.mainTexture = texture1;
        if (white)
        {
            obj.GetComponent<Renderer>().material.color = Color.white;
        }
        else
        {
            obj.GetComponent<Renderer>().material.color = Color.black;
        }

        MediaPlayerCtrl control = obj.AddComponent<MediaPlayerCtrl>();
        control.m_strFileName = path;
        control.m_TargetMaterial = obj;
        control.m_bSupportRockchip = support_rockchip;
        control.m_bLoop = loop;
        control.m_bAutoPlay = autoplay;

        if (reuse)
        {
            loaded_movies[path] = obj;
            loaded_movie_players[path] = control;
            // DontDestroyOnLoad keeps the object when Unity loads another scene, so a loading
            // scene can hand its videos to a later one.
            GameObject.DontDestroyOnLoad(obj);
        }
        return obj;
	}
	public Material get_material(string path)
	{
		if (loaded_movies.ContainsKey (path)) {
			return loaded_movies[path].GetComponent<Renderer> ().material;
		}
		return null;
	}
	public bool is_ready()
    {
        // Only registered players are checked, and with none registered the result is true.
        foreach (MediaPlayerCtrl control in loaded_movie_players.Values)
		{
			if(control.m_CurrentState == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY
				|| control.m_CurrentState == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
			{
				return false;
			}
		}
		return true;
	}
	public void standby()
	{
		stop ();
		foreach(GameObject obj in loaded_movies.Values)
		{
			obj.SetActive(false);
		}
	}
	public void play(string path, bool loop = false, bool replay = true)
	{
		if (loaded_movies.ContainsKey (path)) {
			loaded_movies[path].SetActive(true);
			MediaPlayerCtrl control = loaded_movies[path].GetComponent<MediaPlayerCtrl> ();
			control.m_bLoop = loop;
			if(replay)
			{
				// replay rewinds to the start before playing, and a path that is not registered is
				// ignored.
				control.SeekTo(0);
			}
			control.Play();
		}
	}
	public void stop(string path)
	{
		if (loaded_movies.ContainsKey (path)) {
			MediaPlayerCtrl control = loaded_movies[path].GetComponent<MediaPlayerCtrl> ();
			control.SeekTo(0);
			control.Play();
			control.Stop();
			loaded_movies[path].SetActive(false);
		}
	}
	public void stop()
	{
        // Unlike stop(path), this leaves every object active, and standby hides them afterwards.
        foreach (MediaPlayerCtrl control in loaded_movie_players.Values)
        {
			control.SeekTo(0);
			control.Play();
			control.Stop();
		}
	}
	public bool is_end(string path)
	{
		if (loaded_movies.ContainsKey (path)) {
			MediaPlayerCtrl control = loaded_movies[path].GetComponent<MediaPlayerCtrl> ();
			if(control.m_CurrentState == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
			{
				return true;
			}
		}
		return false;
	}
    public void on_gui()
    {
        foreach (var obj in loaded_movies)
        {
            MediaPlayerCtrl control = obj.Value.GetComponent<MediaPlayerCtrl>();
            // Each line reads "path : active -> state".
            GUILayout.Box(obj.Key + " : " + obj.Value.activeInHierarchy.ToString() + " -> " + control.m_CurrentState.ToString() + " ");
        }
    }
    public void on_destroy()
    {
        foreach(var obj in loaded_movies.Values)
        {
            // Each object is destroyed at once rather than at frame end. Both maps are then
            // emptied, so the same paths can be loaded again.
            obj.SetActive(true);
            GameObject.DestroyImmediate(obj);
        }
        loaded_movies.Clear();
        loaded_movie_players.Clear();
    }
	public static EasyMovieTextureManager get_instance()
	{
		// Created on the first call and never replaced.
		if(instance == null)
		{
			instance = new EasyMovieTextureManager();
		}
		return instance;
	}
}
