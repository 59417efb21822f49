using UnityEngine;
using Parse;

/// <summary>
/// First scene of sign-in: sets up the backend client from settings.json, then shows provider selection.
/// </summary>
public class parse_init : MonoBehaviour
{
    void Start ()
    {
        ParseClient.Initialize (new ParseClient.Configuration {
            ApplicationId = Settings.get ("parse_application_id"),
            Server = Settings.get ("parse_server"),
        });
        ParseUtils.get_instance ().set_initialized (true);
        Router.get_instance ().nagivate ("parse_auth_selection");
    }
}
