using System;
using UnityEngine;

// Orientation filter: the gyroscope's rate integrated into a sensor-from-world rotation, pulled toward the accelerometer's gravity.
public class OrientationEKF {
    // Share of the tilt error removed per second while the head is still; it fades with the square of the turning
    // rate, halving at turning_rate (rad/s), so a turn follows the gyroscope and a still head settles on gravity.
    const double gravity_gain = 0.5;
    const double turning_rate = 0.05;

    // Gravity as the engine reads it (a phone lying flat, screen up, reads (0, 0, -1)): the world's z axis is up.
    static readonly double[] world_gravity = { 0, 0, -1 };

    Matrix3x3d sensor_from_world;
    bool aligned; // the first reading after reset sets the orientation from gravity
    double[] last_gyro_rate; // rad/s in the sensor frame
    int last_gyro_event_ms;
    int last_time_ms;
    bool has_time;

    public OrientationEKF() {
        reset();
    }

    // The next reading sets the orientation from the measured gravity.
    public void reset() {
        sensor_from_world = new Matrix3x3d();
        aligned = false;
        last_gyro_rate = new double[3];
        has_time = false;
    }

    public void update(int now_ms, Vector3 acceleration, Vector3 gyro_rate) {
        last_gyro_rate = new double[] { gyro_rate.x, gyro_rate.y, gyro_rate.z };
        double dt = has_time ? (now_ms - last_time_ms) / 1000.0 : 0;
        // The sensor turns by rate * dt, so the world turns the other way as the sensor sees it.
        sensor_from_world = Matrix3x3d.rotation(last_gyro_rate, -dt) * sensor_from_world;
        correct_toward_gravity(acceleration, dt);
        last_gyro_event_ms = now_ms;
        update_last_time(now_ms);
    }

    void correct_toward_gravity(Vector3 acceleration, double dt) {
        double length = Math.Sqrt(acceleration.x * acceleration.x + acceleration.y * acceleration.y + acceleration.z * acceleration.z);
        if (length < 1e-6) return; // no reading
        double[] measured = { acceleration.x / length, acceleration.y / length, acceleration.z / length };
        double[] expected = sensor_from_world.multiply(world_gravity);
        // Turning about expected x measured brings the expected gravity toward the measured one.
        double[] axis = {
            expected[1] * measured[2] - expected[2] * measured[1],
            expected[2] * measured[0] - expected[0] * measured[2],
            expected[0] * measured[1] - expected[1] * measured[0] };
        double sine = Math.Sqrt(axis[0] * axis[0] + axis[1] * axis[1] + axis[2] * axis[2]);
        double cosine = expected[0] * measured[0] + expected[1] * measured[1] + expected[2] * measured[2];
        double angle = Math.Atan2(sine, cosine);
        bool first = !aligned;
        aligned = true;
        if (sine < 1e-9) {
            if (cosine > 0 || !first) return;
            axis = new double[] { 1, 0, 0 }; // upside down at the first reading: half a turn about x
            sine = 1;
        }
        double rate = Math.Sqrt(last_gyro_rate[0] * last_gyro_rate[0] + last_gyro_rate[1] * last_gyro_rate[1] + last_gyro_rate[2] * last_gyro_rate[2]);
        double share = first ? 1 : Math.Min(1, gravity_gain * dt / (1 + rate * rate / (turning_rate * turning_rate)));
        sensor_from_world = Matrix3x3d.rotation(axis, angle * share / sine) * sensor_from_world;
    }

    public int getLastestGyroEventClockTimeMS() {
        return last_gyro_event_ms;
    }

    // The rotation turned on by the current rate for seconds_ahead, as a column-major 4x4 matrix.
    public double[] getPredictedGLMatrix(double seconds_ahead) {
        Matrix3x3d predicted = Matrix3x3d.rotation(last_gyro_rate, -seconds_ahead) * sensor_from_world;
        double[] gl = new double[16];
        for (int row = 0; row < 3; row++)
            for (int column = 0; column < 3; column++)
                gl[column * 4 + row] = predicted.get(row, column);
        gl[15] = 1;
        return gl;
    }

    // The next update integrates the rate from now_ms.
    public void update_last_time(int now_ms) {
        last_time_ms = now_ms;
        has_time = true;
    }
}
