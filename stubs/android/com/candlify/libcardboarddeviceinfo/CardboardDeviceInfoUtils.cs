// Stand-in for the Java side of the Cardboard device-info Android plug-in: knows a headset only when its vendor and model are set.
namespace com.candlify.libcardboarddeviceinfo {
	public class CardboardDeviceInfoUtils {
		public static string vendor, model;
		public static float screen_to_lense_distance, inter_lens_distance, tray_bottom_to_lens_height;
		public static bool has_magnet;
		public static float fov_0, fov_1, fov_2, fov_3; // outer, inner, upper, lower
		public static float distortion_0, distortion_1; // k1, k2

		public static bool init() {
			return !string.IsNullOrEmpty(vendor) && !string.IsNullOrEmpty(model);
		}
	}
}
