using UnityEngine;
using Parse;

/// <summary>
/// Signs in with Facebook, then copies the Facebook profile onto the backend user. Success goes to
/// parse_auth_completed; a refused sign-in returns to provider selection.
/// </summary>
public class parse_login_facebook : parse_base
{
    public override void on_start()
    {
        on_success_level = "parse_auth_completed";
        on_failure_level = "parse_auth_selection";

        apply ();
    }
    public void apply()
    {
        ParseUtils.get_instance ().login_with_facebook (
            () => {
                ParseUtils.get_instance ().update_user_by_integrated_user (
                    () => {
                        status = ParseStatus.Success;
                    },
                    (string t) => {
                        status = ParseStatus.Failure;
                    }
                );
            },
            (string t) => {
                status = ParseStatus.Failure;
            }
        );
    }
}
