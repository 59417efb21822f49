// Stand-in for the Cardboard SDK (a renderer): the head, its eyes' layers and the rig. The host turns the head's
// transform as the headset would.
using UnityEngine;

public class CardboardHead : MonoBehaviour
{
	public Transform target;
}

public class CardboardEye : MonoBehaviour
{
	public static int left_eye_layer_id = 8;
	public static int right_eye_layer_id = 9;
}

public class Cardboard : MonoBehaviour
{
}
