using System;

// A 3x3 matrix of doubles, row-major: the rotation the orientation filter keeps.
public class Matrix3x3d {
    public double[] m = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

    public double get(int row, int column) {
        return m[row * 3 + column];
    }

    // Rotation by |v| * scale radians about v (Rodrigues' formula); identity for a zero vector.
    public static Matrix3x3d rotation(double[] v, double scale) {
        Matrix3x3d r = new Matrix3x3d();
        double x = v[0] * scale, y = v[1] * scale, z = v[2] * scale;
        double angle = Math.Sqrt(x * x + y * y + z * z);
        if (angle < 1e-12) return r;
        x /= angle; y /= angle; z /= angle;
        double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
        r.m = new double[] {
            t * x * x + c, t * x * y - s * z, t * x * z + s * y,
            t * x * y + s * z, t * y * y + c, t * y * z - s * x,
            t * x * z - s * y, t * y * z + s * x, t * z * z + c };
        return r;
    }

    public static Matrix3x3d operator *(Matrix3x3d a, Matrix3x3d b) {
        Matrix3x3d r = new Matrix3x3d();
        for (int row = 0; row < 3; row++)
            for (int column = 0; column < 3; column++)
                r.m[row * 3 + column] = a.get(row, 0) * b.get(0, column) + a.get(row, 1) * b.get(1, column) + a.get(row, 2) * b.get(2, column);
        return r;
    }

    // This matrix (or its transpose, its inverse for a rotation) times the vector v.
    public double[] multiply(double[] v, bool transposed = false) {
        double[] r = new double[3];
        for (int i = 0; i < 3; i++)
            for (int k = 0; k < 3; k++)
                r[i] += (transposed ? get(k, i) : get(i, k)) * v[k];
        return r;
    }

    // One value a line, as the tracker's debug box shows it.
    public override string ToString() {
        string text = string.Empty;
        foreach (double value in m) text += value.ToString("0.0000") + "\n";
        return text;
    }
}
