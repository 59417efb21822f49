/*
 * Converts between 0..1 texture coordinates and 3D points around the origin, either on a sphere
 * (in both directions) or on one of four side faces of a cube.
 */
using UnityEngine;

public class CardboardUtils {
    public CardboardUtils() {

    }
    //--------------------------------------------------
    public static Vector3 uv_to_spherical(float radius, float u, float v) {
        // u covers longitude 0 to 360 degrees, and v covers latitude from +90 degrees at v=0 to
        // -90 degrees at v=1; for example, u=0.25 and v=0.5 give phi=90 degrees and theta=0, which
        // is the point (0, 0, -radius).
        float phi = 360 * u * Mathf.Deg2Rad;
        float theta = 90 * (0.5f - v) * 2 * Mathf.Deg2Rad;
        float x = radius * Mathf.Cos(phi) * Mathf.Cos(theta);
        float y = radius * Mathf.Sin(theta);
        float z = -radius * Mathf.Sin(phi) * Mathf.Cos(theta);
        return new Vector3(x, y, z);
    }
    //--------------------------------------------------
    public static Vector2 spherical_to_uv(Vector3 p) {
        // Atan2 returns -pi..pi, so u starts in -1..0 and the u<0 branch moves it into 0..1.
        float u = Mathf.Atan2(p.x, p.z) / (2.0f * Mathf.PI) - 0.5f;
        if (u < 0)
            u = u + 1; //CCW (backward) -> CW (forward)
        else if (u > 1) //minus 360 degree, plus 360 degree
            u = u - 1;
        // Asin is taken of p.y directly, so p is expected to be a unit-length direction.
        float v = (-Mathf.Asin(p.y) / Mathf.PI + 0.5f);
        return new Vector2(u, v);
    }
    //--------------------------------------------------
    public static Vector3 uv_to_cube(float distance, int direction, float u, float v) {
        float H = distance * 2;
        // u and v in 0..1 map to -distance..distance, with v inverted so that v=0 is at the top; D
        // puts the point on the face plane.
        float W = distance * 2 * u - distance;
        float Z = distance - distance * 2 * v;
        float D = distance;

        Vector3 point = Vector3.zero;
        // A direction outside 0 to 3 leaves the point at Vector3.zero.
        switch(direction) {
            case 0: point = new Vector3(W, Z, D); break; // right
            case 1: point = new Vector3(D, Z, -W); break; // front
            case 2: point = new Vector3(-W, Z, -D); break; // left
            case 3: point = new Vector3(-D, Z, W); break; // back
        }

        return point;
    }
};
