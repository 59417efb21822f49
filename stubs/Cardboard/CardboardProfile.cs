// Stand-in for the Cardboard SDK's headset profile (a renderer's lens, field-of-view, distortion and screen values).
public class CardboardProfile {
	// alignment: -1 top, 0 center, 1 bottom (lenses measured from the tray's bottom).
	public struct Lenses { public float separation, offset, screenDistance; public int alignment; }
	public struct MaxFOV { public float outer, inner, upper, lower; }
	// Radial distortion r' = r (1 + k1 r^2 + k2 r^4).
	public struct Distortion { public float k1, k2; }
	public struct Device { public Lenses lenses; public MaxFOV maxFOV; public Distortion distortion, inverse; }
	public struct Screen { public float width, height, border; }

	public Device device;
	public Screen screen;

	// The first Cardboard viewer (June 2014).
	public static readonly Device CardboardJun2014 = new Device {
		lenses = new Lenses { separation = 0.060f, offset = 0.035f, screenDistance = 0.042f, alignment = 1 },
		maxFOV = new MaxFOV { outer = 40, inner = 40, upper = 40, lower = 40 },
		distortion = new Distortion { k1 = 0.441f, k2 = 0.156f },
		inverse = ApproximateInverse(0.441f, 0.156f, 1, 10)
	};

	// Least-squares fit of r = d (1 + k1 d^2 + k2 d^4), the inverse of the distortion d(r), over samples of r up to max_radius.
	public static Distortion ApproximateInverse(float k1, float k2, float max_radius, int samples) {
		double s33 = 0, s35 = 0, s55 = 0, t3 = 0, t5 = 0;
		for (int i = 1; i <= samples; i++) {
			double r = max_radius * i / (double)samples;
			double d = r * (1 + k1 * r * r + k2 * r * r * r * r);
			double d3 = d * d * d, d5 = d3 * d * d, rest = r - d;
			s33 += d3 * d3; s35 += d3 * d5; s55 += d5 * d5; t3 += d3 * rest; t5 += d5 * rest;
		}
		double det = s33 * s55 - s35 * s35;
		return new Distortion { k1 = (float)((t3 * s55 - t5 * s35) / det), k2 = (float)((s33 * t5 - s35 * t3) / det) };
	}
}
