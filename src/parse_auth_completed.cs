/*
 * Finishes authentication when the scene starts. An email login stops here unless verification
 * passes. Otherwise stored state is saved, then an optional event fires and an optional scene is
 * loaded.
 */
using UnityEngine;
using Parse;

public class parse_auth_completed : MonoBehaviour
{
    public string on_completed_scene = string.Empty;
    public string on_completed_event = string.Empty;

    void Start ()
    {
        UnityEngine.Debug.Log ("Core.get_instance ().storable.auth_type: " + Core.get_instance ().storable.auth_type);
        if (Core.get_instance ().storable.auth_type == "email") {
            // A false result returns early, so nothing is saved, no event fires and the scene does
            // not change.
            if (ParseUtils.get_instance ().email_verification () == false) {
                return;
            }
        }
        
		Core.get_instance().storable.save();


        if(on_completed_event != string.Empty)
        {
            EventManager.get_instance().execute(on_completed_event, null);
        }

        if(on_completed_scene != string.Empty)
        {
            Router.get_instance().nagivate(on_completed_scene);
        }
    }
}
