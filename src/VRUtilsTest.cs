/*
 * Debug behaviour that on Start loads three sample frames from Resources, logs each name and
 * passes each frame to VRUtils.classify with an empty second argument.
 */
using UnityEngine;




public class VRUtilsTest : MonoBehaviour
{
	void Start()
	{
		doit();
	}


	void doit()
	{
		Debug.Log("3D TV James Camerons Avatar 3d Trailer in Stereoscopic 3D 1080p TRU3D_11");
		// as Texture2D gives null when the resource is missing or is of another type.
		Texture2D mono = Resources.Load("3D TV James Camerons Avatar 3d Trailer in Stereoscopic 3D 1080p TRU3D_11") as Texture2D;
		VRUtils.classify(mono, string.Empty);

		Debug.Log("3D TV Tangled 3D Trailer in Stereoscopic 3D 1080p TRU3D_1000");
		mono = Resources.Load("3D TV Tangled 3D Trailer in Stereoscopic 3D 1080p TRU3D_1000") as Texture2D;
		VRUtils.classify(mono, string.Empty);

		Debug.Log("360 Heros 360 Video Scuba Diving Raw Footage 2500x1250 bit6_100");
		mono = Resources.Load("360 Heros 360 Video Scuba Diving Raw Footage 2500x1250 bit6_100") as Texture2D;
		VRUtils.classify(mono, string.Empty);
	}


	void OnGUI()
	{

	}
}
