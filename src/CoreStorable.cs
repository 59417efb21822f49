/*
 * Persists app settings as JSON in a text file through file_io_unity and moves them to and from
 * the Core singleton. load reads the file and deserializes it with JsonFill. populate copies the
 * stored values into Core. save first copies Core's current values back into the fields and then
 * writes the whole object, so a save after load but before populate writes Core's values, not the
 * loaded ones.
 */
using UnityEngine;

using simple_json;




public class CoreStorable
{
	static readonly string storable_path = "Storable.txt";


	// Members

	public string auth_type;
	/// <summary>
	/// Carried through the JSON round trip as a nested object; get_user creates it on first access
	/// when the file had none.
	/// </summary>
	public ParseUserIntegrated user;

	public string current_finder_path;
	public int headtracking_mode;
	public float fov;
	public bool use_distortion_correction;
	public bool use_sticky_screen;
	public bool show_list_on_finished;
	public bool hide_buttons;


	public CoreStorable()
	{
		this.current_finder_path = string.Empty;
		this.fov = 90;
		this.auth_type = string.Empty;
	}


	public ParseUserIntegrated get_user()
	{
		if (user == null)
		{
			user = new ParseUserIntegrated();
		}

		return user;
	}


	public static CoreStorable load()
	{
		if (file_io_unity.get_instance().Exists(CoreStorable.storable_path))
		{
			string text = file_io_unity.get_instance().ReadText(CoreStorable.storable_path);

			try
			{
				return JsonFill.create<CoreStorable>(text);
			}
			catch {}
		}
		
		// A missing or unparseable file ends up here; save replaces the constructor defaults, such
		// as fov 90, with Core's values before writing.
		CoreStorable storable = new CoreStorable();
		storable.save();
		return storable;
	}

	
	public void populate()
	{
		Core.get_instance().current_finder_path = this.current_finder_path;
		Core.get_instance().headtracking_mode = (VRUtils.VRHeadTrakingMode)this.headtracking_mode;
		Core.get_instance().fov = this.fov;
		Core.get_instance().use_distortion_correction = this.use_distortion_correction;
		Core.get_instance().use_sticky_screen = this.use_sticky_screen;
	}


	public void save()
	{
		this.current_finder_path = Core.get_instance().current_finder_path;
		this.headtracking_mode = (int)Core.get_instance().headtracking_mode;
		this.fov = Core.get_instance().fov;
		this.use_distortion_correction = Core.get_instance().use_distortion_correction;
		this.use_sticky_screen = Core.get_instance().use_sticky_screen;

		try
		{
			file_io_unity.get_instance().WriteText(
				CoreStorable.storable_path, 
				JsonFill.instance_to_json_string(this));
		}
		catch {}
	}
}
