using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a sign-in field named after a member of the stored user (name, email, password): shows the stored value
/// and copies what is typed back into it.
/// </summary>
public class ParseUserIntegratedField : MonoBehaviour
{
    FieldInfo field;

    void Start()
    {
        field = typeof(ParseUserIntegrated).GetField(gameObject.name);
        GetComponent<Text>().text = (string)field.GetValue(Core.get_instance().storable.get_user());
    }

    void Update()
    {
        field.SetValue(Core.get_instance().storable.get_user(), GetComponent<Text>().text);
    }
}
