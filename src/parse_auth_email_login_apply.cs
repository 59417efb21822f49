/*
 * Tries an email login when the scene starts. On success it records "email" as the auth type,
 * copies the server's emailVerified flag into the stored user and sets status. parse_base's update
 * loop then routes on that status.
 */
using UnityEngine;
using Parse;

public class parse_auth_email_login_apply : parse_base
{
    public override void on_start()
    {
        on_success_level = "parse_auth_completed";
        on_failure_level = "parse_auth_email_login";

        apply ();
    }
    public void apply()
    {
        ParseUtils.get_instance ().login_with_email (
            () => {

                Core.get_instance().storable.auth_type = "email";
                ParseUser user = ParseUser.CurrentUser;
                ParseUserIntegrated user_integrate = Core.get_instance().storable.get_user();
                user_integrate.emailVerified = user.Get<bool> ("emailVerified");

                status = ParseStatus.Success;
            },
            (string t) => {
                status = ParseStatus.Failure;
            }
        );
    }
}
