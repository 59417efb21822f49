/*
 * Requests an email password reset when the scene starts. Both outcomes lead back to the email
 * login scene through parse_base.
 */
using UnityEngine;
using Parse;

public class parse_auth_email_reset_apply : parse_base
{
    public override void on_start()
    {
        on_success_level = "parse_auth_email_login";
        on_failure_level = "parse_auth_email_login";

        apply ();
    }
    public void apply()
    {
        ParseUtils.get_instance ().email_reset ( (() => {status = ParseStatus.Success;} ), ((string t) => {status = ParseStatus.Failure;} ) );
    }
}
