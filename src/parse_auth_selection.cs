/*
 * Lets the user choose an auth type. Each choice stores auth_type before navigating, and the
 * completion scene checks that value, so email logins there must pass verification.
 */
using UnityEngine;
using Parse;


public class parse_auth_selection : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        init_events ();

    }

    public void init_events()
    {

        EventManager.get_instance ().add_callback ("on_auth_email", (object d) => {

            Core.get_instance().storable.auth_type = "email";
            Router.get_instance().nagivate("parse_auth_email_login");
        });
        EventManager.get_instance ().add_callback ("on_auth_facebook", (object d) => {
            Core.get_instance().storable.auth_type = "facebook";
            Router.get_instance().nagivate("parse_login_facebook");
        });
    }
}
