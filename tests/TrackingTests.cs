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

	[Fact]
	public void the_head_turns_with_the_gyroscope_about_gravity_and_reset_brings_it_back()
	{
		Host.start("head_tracking");
		Transform head = GameObject.Find("Head").transform;
		CardboardEKFTracker tracker = head.GetComponent<CardboardEKFTracker>();
		try {
			Host.frames(2);
			Quaternion start = head.localRotation;
			Host.frames(30);
			Assert.True(Quaternion.Angle(start, head.localRotation) < 0.1f);

			Input.gyro.rotationRate = new Vector3(0, 0.5f, 0); // rad/s about gravity's axis
			Host.seconds(1);
			Assert.InRange(Quaternion.Angle(start, head.localRotation), 27, 31); // 0.5 rad is 28.6 degrees
			Quaternion turn = Quaternion.Inverse(start) * head.localRotation;
			Assert.True(Mathf.Abs(turn.x) + Mathf.Abs(turn.z) < 0.01f);

			tracker.stop_tracking(); // the gyroscope off reads still
			Host.frames(1);
			Quaternion stopped = head.localRotation;
			Host.frames(10);
			Assert.True(Quaternion.Angle(stopped, head.localRotation) < 0.1f);

			Input.gyro.rotationRate = Vector3.zero;
			tracker.start_tracking();
			Host.frames(1);
			Assert.True(Quaternion.Angle(start, head.localRotation) < 0.1f);
		} finally {
			Input.gyro.rotationRate = Vector3.zero;
			Input.gyro.enabled = false;
			Input.acceleration = new Vector3(0, -1, 0);
		}
	}
}
