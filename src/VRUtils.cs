using UnityEngine;

// Video layouts, and telling a frame's layout from its pixels.
public class VRUtils {
	public enum VRType { Single, Single180, LeftRight, TopBottom, Spherical, LeftRight180, TopBottom180, TopBottomSpherial, SphericalFacebook, SphericalFacebookDual }
	public enum VRHeadTrakingMode { }

	//---
	// A 2:1 frame is Spherical whatever its content. Otherwise stereo is told from content: halves that look alike
	// (their difference under a quarter of the frame's own variation) make LeftRight, else TopBottom, else Single.
	// A uniform (blank) frame has no content to compare, so it is Single, and so is a missing frame.
	public static VRType classify(Texture2D frame, string label) {
		if (frame == null) {
			Debug.Log(label + "VRUtils.classify: no frame: " + VRType.Single);
			return VRType.Single;
		}
		int width = frame.width, height = frame.height;
		Color[] pixels = frame.GetPixels();
		float spread = variation(pixels);
		VRType type = VRType.Single;
		if (Mathf.Abs((float)width / height - 2) < 0.05f) type = VRType.Spherical;
		else if (spread > 0.001f && difference(pixels, width, height, true) < spread / 4) type = VRType.LeftRight;
		else if (spread > 0.001f && difference(pixels, width, height, false) < spread / 4) type = VRType.TopBottom;
		Debug.Log(label + "VRUtils.classify " + width + "x" + height + ": " + type);
		return type;
	}

	// Mean distance of the pixels from their mean colour.
	static float variation(Color[] pixels) {
		if (pixels.Length == 0) return 0;
		float r = 0, g = 0, b = 0, sum = 0;
		foreach (Color c in pixels) { r += c.r; g += c.g; b += c.b; }
		r /= pixels.Length; g /= pixels.Length; b /= pixels.Length;
		foreach (Color c in pixels) sum += Mathf.Abs(c.r - r) + Mathf.Abs(c.g - g) + Mathf.Abs(c.b - b);
		return sum / pixels.Length;
	}

	// Mean distance between each pixel of the left (or bottom) half and its twin in the other half, the twins of each
	// stretch of 32 pixels in a row shifted sideways by what fits them best, up to a sixteenth of the half's width
	// (the eyes' parallax, which changes with depth). About 128 rows, evenly spaced, are compared.
	static float difference(Color[] pixels, int width, int height, bool side_by_side) {
		int half_width = side_by_side ? width / 2 : width, half_height = side_by_side ? height : height / 2;
		int offset = side_by_side ? half_width : half_height * width, most = half_width / 16, step = 1 + half_height / 128, rows = 0;
		float sum = 0;
		for (int y = 0; y < half_height; y += step, rows++) {
			for (int start = 0; start < half_width; start += 32) {
				float best = float.MaxValue;
				for (int shift = -most; shift <= most; shift++) {
					float part = 0;
					for (int x = start; x < System.Math.Min(start + 32, half_width); x++) {
						Color a = pixels[y * width + x], b = pixels[y * width + System.Math.Clamp(x + shift, 0, half_width - 1) + offset];
						part += Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);
					}
					best = Mathf.Min(best, part);
				}
				sum += best;
			}
		}
		return sum / Mathf.Max(1, half_width * rows);
	}
}
