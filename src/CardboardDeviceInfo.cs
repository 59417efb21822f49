/*
 * Provides a single shared object that asks an Android Java helper class for cardboard viewer lens
 * data and turns it into a CardboardProfile and a VRDevice. get_instance creates the object and
 * the Java class handle, and init must then be called to query the plugin. If the plugin reports a
 * match, its static fields fill the public fields and a custom profile device. Otherwise a
 * built-in default device is used. Both paths take the physical screen size from Unity's Screen
 * values through init_screen, which also sets screen_size_string.
 */
using UnityEngine;

public class CardboardDeviceInfo {
    /// <summary>
    /// Created by the first get_instance call and never cleared afterwards.
    /// </summary>
    protected static CardboardDeviceInfo instance = null;

    public string vendor = string.Empty;
    public string model = string.Empty;
    public CardboardProfile profile;
    public VRDevice device_instance;
    /// <summary>
    /// Becomes true only when init's plugin call returns true, and it stays false if init is never
    /// called; debug_print checks it.
    /// </summary>
    public bool found = false;
    public float screen_to_lense_distance = 0;
    public float inter_lens_distance = 0;
    public float tray_bottom_to_lens_height = 0;
    public bool has_magnet = false;

    //fov
    public float fov_0 = 0; //outer
    public float fov_1 = 0; //inner
    public float fov_2 = 0; //upper
    public float fov_3 = 0; //lower

    //distortion
    public float distortion_0 = 0;
    public float distortion_1 = 0;

    public string screen_size_string = string.Empty;

    /// <summary>
    /// Handle to the Java helper class; it is created in the constructor, and init calls its static
    /// init method and reads its static fields.
    /// </summary>
    private AndroidJavaClass plugin_class = null;

    //------------------------------------------------------------
    private CardboardDeviceInfo() {
        // The constructor is private, so get_instance is the only way to build the object and this
        // handle.
        plugin_class = new AndroidJavaClass("com.candlify.libcardboarddeviceinfo.CardboardDeviceInfoUtils");
    }
    //------------------------------------------------------------
    public void init() {
        Debug.Log("CardboardDeviceInfo:  init() ");
        if (plugin_class == null) { Debug.Log("CardboardDeviceInfo:  plug in is null "); return; }
        // The plugin's static init reports whether viewer parameters are available, and its static
        // fields are read below only when it returns true.
        found = plugin_class.CallStatic<bool>("init");
        Debug.Log("CardboardDeviceInfo: " + found);

        if (found == true) {
            vendor = plugin_class.GetStatic<string>("vendor");
            model = plugin_class.GetStatic<string>("model");
            screen_to_lense_distance = plugin_class.GetStatic<float>("screen_to_lense_distance");
            inter_lens_distance = plugin_class.GetStatic<float>("inter_lens_distance");
            tray_bottom_to_lens_height = plugin_class.GetStatic<float>("tray_bottom_to_lens_height");
            has_magnet = plugin_class.GetStatic<bool>("has_magnet");

            //fov
            fov_0 = plugin_class.GetStatic<float>("fov_0"); //outer
            fov_1 = plugin_class.GetStatic<float>("fov_1"); //inner
            fov_2 = plugin_class.GetStatic<float>("fov_2"); //upper
            fov_3 = plugin_class.GetStatic<float>("fov_3"); //lower

            //distortion
            distortion_0 = plugin_class.GetStatic<float>("distortion_0");
            distortion_1 = plugin_class.GetStatic<float>("distortion_1");

            // The fields are written on deviceB, which is then assigned back to device before
            // being stored in the profile; lens alignment is fixed at 1 whatever the plugin
            // reports.
            CardboardProfile.Device device = new CardboardProfile.Device();
            var deviceB = device;
            deviceB.lenses.separation = inter_lens_distance;
            deviceB.lenses.offset = tray_bottom_to_lens_height;
            deviceB.lenses.screenDistance = screen_to_lense_distance;
            deviceB.lenses.alignment = 1;

            deviceB.maxFOV.outer = fov_0;
            deviceB.maxFOV.inner = fov_1;
            deviceB.maxFOV.upper = fov_2;
            deviceB.maxFOV.lower = fov_3;

            deviceB.distortion.k1 = distortion_0;
            deviceB.distortion.k2 = distortion_1;

            // The inverse distortion is computed from the same two coefficients that were just
            // stored as k1 and k2.
            deviceB.inverse = CardboardProfile.ApproximateInverse(distortion_0, distortion_1, 1.0f, 10);
            device = deviceB;

            profile = new CardboardProfile();
            profile.device = device;
            profile.screen = init_screen();
            device_instance = new VRDevice();
            device_instance.ComputeEyesFromProfile();
        } else {
            // Without plugin data the profile falls back to the built-in device.
            apply_default();
        }
    }
    //------------------------------------------------------------
    private void apply_default() {
        // Follows the same steps as the end of init, but uses CardboardJun2014 instead of the
        // values read from the plugin.
        profile = new CardboardProfile();
        profile.device = CardboardProfile.CardboardJun2014;
        profile.screen = init_screen();
        device_instance = new VRDevice();
        device_instance.ComputeEyesFromProfile();
    }
    //------------------------------------------------------------
    private CardboardProfile.Screen init_screen() {
        CardboardProfile.Screen screen = new CardboardProfile.Screen();
        // Pixels divided by dpi give inches, times 25.4 gives millimetres, and divided by 1000
        // gives metres; for example, 1080 px at 432 dpi is 2.5 in, 63.5 mm, or 0.0635 m.
        float width = Screen.width / Screen.dpi * 25.4f / 1000.0f;  // meters
        float height = Screen.height / Screen.dpi * 25.4f / 1000.0f; // meters

        screen.width = width;
        screen.height = height;
        // The border is a fixed fraction of the height (62.4 / 967.2, about 0.0645); a height of
        // 0.0635 m gives a border of about 0.0041 m.
        screen.border = height * 62.4f / 967.2f; // actual screen height(iphone4, iphone5, nexus5) - reported screen height (nexus5)
        
        // Metres are scaled back to whole millimetres for display, so 0.12 m by 0.07 m reads
        // "Screen 120mm x 70mm".
        screen_size_string = "Screen " + (width * 1000).ToString("0") + "mm x " + (height * 1000).ToString("0") + "mm";

        return screen;
    }
    //------------------------------------------------------------
    public void debug_print() {
        Debug.Log("debug_print");
        // Only the header line is logged when the plugin found nothing.
        if (found == false) return;

        Debug.Log(vendor);
        Debug.Log(model);
        Debug.Log(screen_to_lense_distance);
        Debug.Log(inter_lens_distance);
        Debug.Log(tray_bottom_to_lens_height);
        Debug.Log(has_magnet);

        Debug.Log(fov_0);
        Debug.Log(fov_1);
        Debug.Log(fov_2);
        Debug.Log(fov_3);

        Debug.Log(distortion_0);
        Debug.Log(distortion_1);
            
    }
    //------------------------------------------------------------
    public static CardboardDeviceInfo get_instance() {
        // The instance is built on the first call and reused on later calls; init is not run here
        // and has to be called separately.
        if(instance == null) {
            instance = new CardboardDeviceInfo();
        }
        return instance;
    }
}
