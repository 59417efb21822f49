/*
 * Logs out when the scene starts and returns to auth selection. Only a success callback is passed,
 * so status leaves Doing only on success.
 */
using UnityEngine;
using Parse;

public class parse_auth_logout_apply : parse_base
{
    public override void on_start()
    {
        on_success_level = "parse_auth_selection";
        on_failure_level = "parse_auth_selection";

        apply ();
    }
    public void apply()
    {
        ParseUtils.get_instance().logout(
            () => {
                status = ParseStatus.Success;
            }
        );
    }
}
