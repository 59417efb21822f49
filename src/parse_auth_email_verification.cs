/*
 * Wires the verification screen: the verified event opens the verification-apply scene, and
 * on_auth_email_open gets an empty callback.
 */
using UnityEngine;
using Parse;

public class parse_auth_email_verification : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        init_events ();

    }

    public void init_events()
    {

        EventManager.get_instance ().add_callback ("on_auth_email_open", (object d) => {});

        EventManager.get_instance ().add_callback ("on_auth_email_verified", (object d) => {

            Router.get_instance().nagivate("parse_auth_email_verification_apply");
        });
    }
}
