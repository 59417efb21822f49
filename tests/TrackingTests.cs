/*
 * Checks the Cardboard device profile and the head tracker. A headset reported by the plugin fills
 * the lenses, field of view and distortion, and without one the 2014 default is used. The screen's
 * physical size comes from its pixel count and dpi. The head tests set the accelerometer before
 * the head_tracking scene starts, turn the gyro for a set time, and read the head's view as
 * elevation and heading.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Plugin = com.candlify.libcardboarddeviceinfo.CardboardDeviceInfoUtils;

public class TrackingTests
{
	[Fact]
	public void device_info_takes_the_plugin_headset_or_the_default_and_measures_the_screen()
	{
		int width = Screen.width, height = Screen.height;
		float dpi = Screen.dpi;
		(Screen.width, Screen.height, Screen.dpi) = (1080, 1920, 432);
		try {
			(Plugin.vendor, Plugin.model, Plugin.inter_lens_distance, Plugin.tray_bottom_to_lens_height, Plugin.screen_to_lense_distance) = ("Acme", "Viewer", 0.064f, 0.035f, 0.039f);
			(Plugin.fov_0, Plugin.fov_1, Plugin.fov_2, Plugin.fov_3, Plugin.distortion_0, Plugin.distortion_1) = (50, 45, 55, 60, 0.34f, 0.55f);
			CardboardDeviceInfo info = init();
			CardboardProfile.Device device = info.profile.device;
			Assert.Equal((0.064f, 0.035f, 0.039f, 1), (device.lenses.separation, device.lenses.offset, device.lenses.screenDistance, device.lenses.alignment));
			Assert.Equal((50f, 45f, 55f, 60f), (device.maxFOV.outer, device.maxFOV.inner, device.maxFOV.upper, device.maxFOV.lower));
			Assert.Equal((0.34f, 0.55f), (device.distortion.k1, device.distortion.k2));
			Assert.Equal(CardboardProfile.ApproximateInverse(0.34f, 0.55f, 1, 10), device.inverse);
			// At 432 dpi, 1080 px is 2.5 in, which is 63.5 mm, and 1920 px is 4.44 in, which is
			// 112.9 mm. Rounded, these give the 64 and 113 in the string, and 0.0635 m below.
			Assert.Equal("Screen 64mm x 113mm", info.screen_size_string);
			Assert.Equal(0.0635f, info.profile.screen.width, 4);
			Assert.Equal(new[] { "debug_print", "Acme", "Viewer" }, printed(info).Take(3));

			(Plugin.vendor, Plugin.model) = (null, null);
			info = init();
			Assert.False(info.found);
			Assert.Equal(CardboardProfile.CardboardJun2014, info.profile.device);
			Assert.Equal("Screen 64mm x 113mm", info.screen_size_string);
			Assert.Equal(new[] { "debug_print" }, printed(info));
		} finally {
			(Screen.width, Screen.height, Screen.dpi) = (width, height, dpi);
			(Plugin.vendor, Plugin.model) = (null, null);
		}
	}

	static CardboardDeviceInfo init()
	{
		// Clears the singleton so that get_instance builds a profile from the plugin values just
		// set.
		Host.reset(typeof(CardboardDeviceInfo));
		CardboardDeviceInfo info = CardboardDeviceInfo.get_instance();
		info.init();
		return info;
	}

	static string[] printed(CardboardDeviceInfo info)
	{
		int start = Debug.lines.Count;
		info.debug_print();
		return Debug.lines.Skip(start).ToArray();
	}

	// The head on a phone held as the acceleration says: its view's elevation and heading, in degrees.
	static Transform head(Vector3 acceleration)
	{
		// The acceleration must be set before the scene starts, because the starting pose is taken
		// from it.
		Input.acceleration = acceleration;
		Host.start("head_tracking");
		Host.frames(2);
		return GameObject.Find("Head").transform;
	}

	static (float elevation, float heading) view(Transform head)
	{
		Vector3 forward = head.localRotation * Vector3.forward;
		// The view is the head's forward vector. For example, forward (0, 0, 1) gives elevation 0
		// and heading 0, and (1, 0, 0) gives heading 90.
		return (Mathf.Asin(forward.y) * Mathf.Rad2Deg, Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg);
	}

	[Fact]
	public void the_head_starts_level_upright_and_straight_up_or_down_lying_flat()
	{
		try {
			Transform upright = head(new Vector3(1, 0, 0));
			Assert.InRange(view(upright).elevation, -2, 2);
			Host.frames(100);
			Assert.InRange(view(upright).elevation, -2, 2);
			Assert.InRange(Mathf.Abs(view(head(new Vector3(0, 0, -1))).elevation), 88, 90);
			Assert.InRange(Mathf.Abs(view(head(new Vector3(0, 0, 1))).elevation), 88, 90);
		} finally {
			// The acceleration is restored for other tests even when an assert fails.
			Input.acceleration = new Vector3(0, -1, 0);
		}
	}

	[Fact]
	public void a_turn_about_gravity_turns_the_view_sideways_and_reset_brings_it_back()
	{
		Transform upright = head(new Vector3(1, 0, 0));
		try {
			var start = view(upright);
			Input.gyro.rotationRate = new Vector3(0.5f, 0, 0); // rad/s about gravity's axis
			Host.seconds(1);
			Input.gyro.rotationRate = Vector3.zero;
			Host.frames(2);
			var turned = view(upright);
			Assert.InRange(Mathf.Abs(start.heading - turned.heading), 27, 30.5f); // 0.5 rad is 28.6 degrees
			Assert.InRange(turned.elevation, -2, 2);
			Host.frames(30);
			// With the gyro still, the heading holds over 30 frames to one decimal.
			Assert.Equal(turned.heading, view(upright).heading, 1);

			upright.GetComponent<CardboardEKFTracker>().start_tracking();
			Host.frames(1);
			// Starting the tracker again brings the heading back to where the head began.
			Assert.Equal(start.heading, view(upright).heading, 1);
			upright.GetComponent<CardboardEKFTracker>().stop_tracking(); // a stopped tracker holds the head
			Input.acceleration = new Vector3(0, 0, -1);
			Host.frames(30);
			// Once stopped, the tracker ignores a new acceleration, so the elevation stays level.
			Assert.InRange(view(upright).elevation, -2, 2);

			Transform flat = head(new Vector3(0, 0, -1)); // looking straight up or down, the turn is kept whole
			Quaternion before = flat.localRotation;
			Input.gyro.rotationRate = new Vector3(0, 0, 0.5f);
			Host.seconds(1);
			Assert.InRange(Quaternion.Angle(before, flat.localRotation), 27, 31);
		} finally {
			Input.gyro.rotationRate = Vector3.zero;
			Input.gyro.enabled = false;
			Input.acceleration = new Vector3(0, -1, 0);
		}
	}
}
