/*
 * Runs email sign-up when the scene starts. Success goes to the login-apply scene, so the new
 * account is logged in at once; failure returns to auth selection.
 */
using UnityEngine;
using Parse;


public class parse_auth_email_registration_apply : parse_base
{
    public override void on_start()
    {

        on_success_level = "parse_auth_email_login_apply";
        on_failure_level = "parse_auth_selection";

        apply ();
    }

    public void apply()
    {

        ParseUtils.get_instance ().signup_with_email (
            () => {
                status = ParseStatus.Success;
            },
            (string t) => {
                status = ParseStatus.Failure;
            }
        );
    }
}
