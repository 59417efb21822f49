/*
 * Builds the levels once, on the first get_instance: the levels JSON fills both lists, then each
 * link level is initialized, and later calls return that same instance.
 */
using System.Collections.Generic;
using UnityEngine;

using simple_json;

/// <summary>
/// The scene levels and link levels from Resources/Data/levels.json.
/// </summary>
public class DataManager
{
	public List<VrplayerSceneLevel> scene_levels = new List<VrplayerSceneLevel>();
	public List<VrplayerLinkLevel> link_levels = new List<VrplayerLinkLevel>();

	protected static DataManager instance = null;

	public static DataManager get_instance()
	{
		if (instance == null)
		{
			instance = JsonFill.create<DataManager>((Resources.Load("Data/levels") as TextAsset).text);
			// The link levels are initialized only after the whole file is parsed.
			foreach (VrplayerLinkLevel link in instance.link_levels)
			{
				link.init();
			}
		}
		return instance;
	}
}
