/*
 * Plain user-profile record, stored inside CoreStorable's JSON; string fields default to empty and
 * timezone to -1.
 */
using UnityEngine;

using FacebookOperations;

public class ParseUserIntegrated
{
	public ParseUserIntegrated()
	{

	}


	public string id = string.Empty;
	public string email = string.Empty;
	public string name = string.Empty;
	public string first_name = string.Empty;
	public string last_name = string.Empty;
	public string gender = string.Empty;
	public string link = string.Empty;
	public string locale = string.Empty;
	public int timezone = -1;
	public string updated_time = string.Empty;
	public string password = string.Empty;
	public bool verified;
	public bool emailVerified;
	

	public Texture picture()
	{
		// Uses the cached picture for this id when present; otherwise loads a bundled placeholder
		// from Resources, which gives null if that asset is missing.
		if (FacebookUtils.get_instance().pictures.ContainsKey(this.id))
		{
			return FacebookUtils.get_instance().pictures[this.id];
		}
		
		return Resources.Load("Textures/filtered/android_icons/ic_action_person") as Texture;
	}
}
