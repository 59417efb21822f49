/*
 * Drives a Unity object's local rotation from the device's accelerometer and gyroscope through an
 * orientation filter. Start creates the filter and calls start_tracking, which builds two fixed
 * rotation matrices from screen_rotation, enables the gyroscope, resets the filter and sets the
 * tracking flag. While that flag holds, each Update calls update_tracking. That method feeds time
 * and sensor readings to the filter, takes a matrix predicted a little ahead, wraps it between the
 * fixed rotations, converts it to a quaternion and writes it, with per-axis sign flips, to
 * transform.localRotation. Two GUI helpers show values and adjust test fields.
 */
using UnityEngine;

public class CardboardEKFTracker : MonoBehaviour {

    // The core of head tracking.
    OrientationEKF orientation_ekf;
    /// <summary>
    /// Set by start_tracking and cleared by stop_tracking; Update runs the filter only while it is
    /// true.
    /// </summary>
    bool in_tracking;
    /// <summary>
    /// Latest prediction array from the filter; it stays null until the first update_tracking,
    /// which on_gui_inspect_value checks before printing.
    /// </summary>
    double[] predicted_mat;
    Matrix3x3d rotation_mat;

    #region Testing transform over time

    // Initial rotation to test the output of the orientation_ekf
    Vector3 euler_angles = Vector3.one;
    /// <summary>
    /// Changed in steps of 10 by the debug buttons.
    /// </summary>
    float x;
    float y;
    float z;
    /// <summary>
    /// Sign applied to each Euler angle in update_transform; -1 mirrors rotation about that axis,
    /// and the debug buttons flip it.
    /// </summary>
    float x_direction = -1;
    float y_direction = -1;
    float z_direction = 1;
    /// <summary>
    /// When true, update_tracking reads rotationRateUnbiased instead of rotationRate.
    /// </summary>
    bool use_unbiased_rotation = false;

    // Test ffor setting display angle
    float screen_rotation = 0; // portrait mode relative to landscape mode in our Android phone
    
    // GL matrice which related to tracking
    Matrix4x4 sensor_to_display;
    /// <summary>
    /// Both matrices are built only in init_rotation, so a new screen_rotation takes effect only
    /// after start_tracking runs again.
    /// </summary>
    Matrix4x4 ekf_to_tracker;

    // Transform value that could be applied to transform.matrix of Camera Head.
    Matrix4x4 head_view;

    #endregion
    // Freqency of updating accelerometer
    float update_interval = 1f / 50f;

    // Accleration to test stationary period.
    float accleration_threshold = 0.0001f;

    Vector3 last_acceleration = Vector3.zero;

    /// <summary>
    /// The filter must exist before start_tracking, because start_tracking calls its reset.
    /// </summary>
    void Start() {
        orientation_ekf = new OrientationEKF();

        start_tracking();
    }

    void Update() {
        if (in_tracking) {
            update_tracking();
        }
    }

    void OnGUI() {
        
    }
    
    
    #region Hard tracking

    // Reset EKF and sensor.
    public void start_tracking() {
        
        init_rotation();

        start_sensors();

        orientation_ekf.reset();

        in_tracking = true;
    }

    public void stop_tracking() {
        stop_sensors();
        in_tracking = false;
    }

    public void set_display_angle() {
    }

    // Core to tracking action.
    public void update_tracking() {
        // Integer milliseconds, used both as the event time and to measure the gap since the
        // filter's last gyro event.
        int now = TimeUtils.now_in_milliseconds();

        Vector3 acceleration = Input.acceleration;
 
        Vector3 gyro_rotation_rate = Vector3.zero;
        
        if (use_unbiased_rotation) {
            gyro_rotation_rate = Input.gyro.rotationRateUnbiased;
        } else {
            gyro_rotation_rate = Input.gyro.rotationRate;
         }

        orientation_ekf.update(now, acceleration, gyro_rotation_rate);

        // Seconds since the filter's latest gyro event, for example now 1000 and last event 980
        // give 0.02.
        float delta_t = (now - orientation_ekf.getLastestGyroEventClockTimeMS()) / 1000f;

        // Adds about 1/30 s, so with delta_t 0.02 the filter is asked to predict 0.0533 s ahead.
        float adjusted_t = delta_t + 0.033333335f;

        // Get tracking matrices.
        predicted_mat = orientation_ekf.getPredictedGLMatrix(adjusted_t);

        // Unity's Matrix4x4 flat indexer is column-major, so array element i lands in row i % 4,
        // column i / 4.
        Matrix4x4 m = from_double_array_to_matrix4x4(predicted_mat);
        head_view = apply_rotation(m);

        // Tracking with last time shadow value.
        orientation_ekf.update_last_time(now);
        
        // The predicted, re-oriented matrix becomes the object's rotation on the same frame.
        update_transform(head_view);
    }

    public void stop_sensors() {
        Input.gyro.enabled = false;
    }

    // Use GYROSCOPE only.
    public void start_sensors() {
        Input.gyro.enabled = true;
    }

    // Init rotation by matrix with unit of quaternion value
    public void init_rotation() {
        // With screen_rotation 0, sensor_to_display is the identity and ekf_to_tracker is a plain
        // -90 degree turn about X.
        sensor_to_display = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -screen_rotation), Vector3.one);
        ekf_to_tracker = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(-90, 0, screen_rotation), Vector3.one);
    }

    // Apply rotation to head view.
    public Matrix4x4 apply_rotation(Matrix4x4 head_view) {
        // Matrix products do not commute; the display rotation stays on the left and the
        // filter-to-tracker rotation on the right.
        return sensor_to_display * head_view * ekf_to_tracker;
    }
    
    // Assignment for transform.
    public void update_transform(Matrix4x4 m) {
        Quaternion quaternion = matrix_to_quaternion(m);

        // eulerAngles returns each angle in 0..360; negating one gives a negative angle, which
        // Quaternion.Euler accepts.
        euler_angles = quaternion.eulerAngles; 

        transform.localRotation = Quaternion.Euler(
                                x_direction * euler_angles.x, 
                                y_direction * euler_angles.y, 
                                z_direction * euler_angles.z);
    }

    // Utils
    private Matrix4x4 from_double_array_to_matrix4x4(double[] array) {
        Matrix4x4 tmp;
        tmp = new Matrix4x4();

        // Copies as many elements as the array holds; fewer than 16 leaves the rest zero, and more
        // than 16 makes the indexer throw.
        for (int i = 0; i < array.Length; i++) {
            tmp[i] = (float)array[i];
        }

        return tmp;
    }

    // Matrix values to quaternion.
    public Quaternion matrix_to_quaternion(Matrix4x4 m, int offset = 0) {

        // Trace of the upper 3x3 block; indexes 0, 5 and 10 are its diagonal under column-major
        // indexing.
        float trace = m[0] + m[5] + m[10];

        float qw;
        float qx;
        float qy;
        float qz;

        // Picks the branch whose square root argument is largest, so s is never tiny when it
        // divides. For the identity, trace 3 gives s = 2, qw = 1, then s = 0.25 and all
        // off-diagonal differences are 0, giving (0, 0, 0, 1).
        if (trace >= 0.0) {
            float s = Mathf.Sqrt(trace + 1);
            qw = 0.5f * s;
            s = 0.5f / s;
            qx = (m[9] - m[6]) * s;
            qy = (m[2] - m[8]) * s;
            qz = (m[4] - m[1]) * s;

            return new Quaternion(qx, qy, qz, qw);

        } else if (m[0] > m[5] && m[0] > m[10]) {
            float s = Mathf.Sqrt(1.0f + m[0] - m[5] - m[10]);
            qx = s * 0.5f; // |x| >= .5
            s = 0.5f / s;
            qy = (m[4] + m[1]) * s;
            qz = (m[2] + m[8]) * s;
            qw = (m[9] - m[6]) * s;

        } else if (m[5] > m[10]) {
            float s = Mathf.Sqrt(1.0f + m[5] - m[0] - m[10]);
            qy = s * 0.5f; // |y| >= .5
            s = 0.5f / s;
            qx = (m[4] + m[1]) * s;
            qz = (m[9] + m[6]) * s;
            qw = (m[2] - m[8]) * s;

        } else {
            float s = Mathf.Sqrt(1.0f + m[10] - m[0] - m[5]);
            qz = s * 0.5f; // |z| >= .5
            s = 0.5f / s;
            qx = (m[2] + m[8]) * s;
            qy = (m[9] + m[6]) * s;
            qw = (m[4] - m[1]) * s;
        }


        return new Quaternion(qx, qy, qz, qw);
    }

    #endregion

    #region UI
    /// <summary>
    /// Debug panel: each button press steps or flips one test field on the frame it is clicked.
    /// </summary>
    void on_gui_debug() {

        GUILayout.Box(euler_angles.ToString());

        GUILayout.Box(Input.gyro.userAcceleration.sqrMagnitude.ToString("0.0000000000"));
        GUILayout.Box(Input.gyro.rotationRate.sqrMagnitude.ToString("0.0000000000"));

        if (GUI.Button(new Rect(0, 100, 100, 100), " -accleration_threshold")) {
            // From the initial 0.0001, one press goes to -0.0009; there is no lower bound.
            accleration_threshold -= 0.001f;
        }

        if (GUI.Button(new Rect(100, 100, 100, 100), " +accleration_threshold")) {
            accleration_threshold += 0.001f;
        }

        if (GUI.Button(new Rect(0, 200, 100, 100), " -Y")) {
            y -= 10;
        }

        if (GUI.Button(new Rect(100, 200, 100, 100), " +Y")) {
            y += 10;
        }

        if (GUI.Button(new Rect(0, 300, 100, 100), " -Z")) {
            z -= 10;
        }

        if (GUI.Button(new Rect(100, 300, 100, 100), " +Z")) {
            z += 10;
        }

        // The label shows the current sign and each press negates it.
        if (GUI.Button(new Rect(0, 400, 100, 100), x_direction.ToString())) {
            x_direction *= -1;
        }

        if (GUI.Button(new Rect(100, 400, 100, 100), y_direction.ToString())) {
            y_direction *= -1;
        }

        if (GUI.Button(new Rect(200, 400, 100, 100), z_direction.ToString())) {
            z_direction *= -1;
        }

        if (GUI.Button(new Rect(300, 400, 100, 100), use_unbiased_rotation.ToString())) {
            use_unbiased_rotation = !use_unbiased_rotation;
        }
        
        // Only changes the field; the rotation matrices keep the old angle until init_rotation
        // runs again.
        if (GUI.Button(new Rect(0, 500, 100, 100), " -screen")) {
            screen_rotation -= 10;
        }

        if (GUI.Button(new Rect(100, 500, 100, 100), " +screen")) {
            screen_rotation += 10;
        }

        // Resets only the filter; sensors and rotation matrices are left as they are.
        if (GUI.Button(new Rect(0, 600, 100, 100), "Reset")) {
            orientation_ekf.reset();
        }
    }

    void on_gui_inspect_value() {
        if (predicted_mat != null) {
            string tmp_mat = string.Empty;
            foreach (double mat in predicted_mat) {
                // Prints every predicted element on its own line with four decimals, in the
                // array's order.
                tmp_mat += mat.ToString("0.0000") + "\n";
            }

            GUI.Box(new Rect(0, 0, 50, 800), tmp_mat);

            GUI.Box(new Rect(100, 0, 200, 50), Input.acceleration.ToString());
            GUI.Box(new Rect(100, 50, 200, 50), Input.gyro.rotationRate.ToString());
        }

        if (rotation_mat != null) {
            GUI.Box(new Rect(50, 0, 50, 800), rotation_mat.ToString());
        }
    }
    #endregion
}

/// <summary>
/// Declares no members.
/// </summary>
public class CardboardEKFTrackerObsoleted {
}
