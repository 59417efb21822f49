/*
 * Wires the registration screen: submitting opens the sign-up apply scene, and back returns to
 * email login.
 */
using UnityEngine;
using Parse;

public class parse_auth_email_registration : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        init_events ();

    }

    public void init_events()
    {
        EventManager.get_instance ().add_callback ("on_email_registration", (object d) => {
            // Stored state is saved before the scene changes.
            Core.get_instance().storable.save();
            Router.get_instance().nagivate("parse_auth_email_registration_apply");
        });
        EventManager.get_instance ().add_callback ("on_back_local", (object d) => {
            Router.get_instance().nagivate("parse_auth_email_login");
        });
    }
}
