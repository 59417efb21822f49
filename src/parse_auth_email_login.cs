/*
 * Registers callbacks that route the email login menu to the login-apply, registration, reset and
 * selection scenes.
 */
using UnityEngine;
using Parse;

public class parse_auth_email_login : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        init_events ();

    }

    public void init_events()
    {

        EventManager.get_instance ().add_callback ("on_auth_email_login", (object d) => {

            Router.get_instance().nagivate("parse_auth_email_login_apply");
        });
        EventManager.get_instance ().add_callback ("on_auth_email_registration", (object d) => {

            Router.get_instance().nagivate("parse_auth_email_registration");
        });
        EventManager.get_instance ().add_callback ("on_auth_email_reset", (object d) => {
            Router.get_instance().nagivate("parse_auth_email_reset");
        });
        // The registration and reset screens bind this same event name to the email login scene,
        // so what "back" does depends on which screen registered it.
        EventManager.get_instance ().add_callback ("on_back_local", (object d) => {
            Router.get_instance().nagivate("parse_auth_selection");
        });
    }
}
