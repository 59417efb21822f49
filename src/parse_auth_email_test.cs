/*
 * Test harness that calls Parse user sign-up, login and password reset directly with fixed
 * credentials, each triggered by its own event.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;
using Parse;

public class parse_auth_email_test : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        init_events ();
    }

    public void init_events()
    {

        EventManager.get_instance ().add_callback ("on_email_registration", (object d) => { sign_up (); });

        EventManager.get_instance ().add_callback ("on_email_login", (object d) => {
            login();
        });

        EventManager.get_instance ().add_callback ("on_email_password_reset", (object d) => {
            reset_password();
        });
    }

    void sign_up()
    {
        ParseUser user = new ParseUser () {
            Username = "tester@mail.example",
            Password = "PASSWORD_PLACEHOLDER",
            Email = "tester@mail.example",
        };

        Task signUpTask = user.SignUpAsync ();

        // The continuation only logs the exception, and it may run off Unity's main thread, so it
        // touches no scene objects.
        signUpTask.ContinueWith (t => {
            if (t.Exception != null) {
                Debug.Log (t.Exception.ToString ());
            }
        });
    }

    void login()
    {
        ParseUser.LogInAsync ("tester@mail.example", "PASSWORD_PLACEHOLDER").ContinueWith (t => {
            // Faulted and canceled tasks are both taken as failure, and nothing is logged for
            // them.
            if (t.IsFaulted || t.IsCanceled) {
                // The login failed. Check the error to see why.
            } else {
                // Login was successful.
                Debug.Log (ParseUser.CurrentUser.Username);
            }
        });
    }

    void reset_password()
    {
        Task reset_task = ParseUser.RequestPasswordResetAsync ("tester@mail.example");

        // This logs whether or not the request faulted, since the task result is never checked.
        reset_task.ContinueWith (t => { Debug.Log ("Password reset");});
    }

}
