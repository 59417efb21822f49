/*
 * Logs in by email again so the server's emailVerified flag is read back into the stored user.
 * Success leads to completion, and failure returns to the verification screen.
 */
using UnityEngine;
using Parse;

public class parse_auth_email_verification_apply : parse_base
{
    public override void on_start()
    {
        on_success_level = "parse_auth_completed";
        on_failure_level = "parse_auth_email_verification";

        apply ();
    }
    public void apply()
    {
        ParseUtils.get_instance ().login_with_email (
            () => {
                Core.get_instance().storable.get_user().emailVerified = ParseUser.CurrentUser.Get<bool> ("emailVerified");
                status = ParseStatus.Success;
            },
            (string t) => {
                status = ParseStatus.Failure;
            }
        );
    }
}
