/*
 * Wires the password reset screen: submitting opens the reset-apply scene, and back returns to
 * email login.
 */
using UnityEngine;
using Parse;

public class parse_auth_email_reset : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        init_events ();

    }

    public void init_events()
    {

        EventManager.get_instance ().add_callback ("on_auth_email_reset", (object d) => {

            Router.get_instance().nagivate("parse_auth_email_reset_apply");
        });
        EventManager.get_instance ().add_callback ("on_back_local", (object d) => {
            Router.get_instance().nagivate("parse_auth_email_login");
        });
    }
}
