using System.Linq;
using UnityEngine;
using Xunit;

public class TextTests
{
	// A frame of grey noise that repeats every period_x by period_y pixels.
	static Texture2D frame(int width, int height, int period_x, int period_y)
	{
		Texture2D texture = new Texture2D(width, height);
		texture.SetPixels(Enumerable.Range(0, width * height).Select(i => {
			float grey = (i % width % period_x * 7919 + i / width % period_y * 104729) % 97 / 97f;
			return new Color(grey, grey, grey, 1);
		}).ToArray());
		return texture;
	}

	[Fact]
	public void frames_are_classified_by_their_halves_and_aspect()
	{
		Host.start("VRUtilsTest");
		Host.frames(1);
		Assert.Equal(new[] { ": Single", ": Single", ": Spherical" },
			Debug.lines.Where(l => l.StartsWith("VRUtils.classify")).TakeLast(3).Select(l => l.Substring(l.LastIndexOf(':'))));
		Assert.Equal(VRUtils.VRType.LeftRight, VRUtils.classify(frame(64, 48, 32, 32), ""));
		// Eyes 40 wide, the right one shifted by 2 (5%); a 2:1 landscape whose rows differ only by height (a horizon).
		Assert.Equal(VRUtils.VRType.LeftRight, VRUtils.classify(frame(80, 30, 42, 30), ""));
		Assert.Equal(VRUtils.VRType.Spherical, VRUtils.classify(frame(64, 32, 1, 32), ""));
		Assert.Equal(VRUtils.VRType.TopBottom, VRUtils.classify(frame(32, 64, 32, 32), ""));
		Assert.Equal(VRUtils.VRType.Spherical, VRUtils.classify(frame(64, 32, 64, 32), ""));
		Assert.Equal(VRUtils.VRType.Single, VRUtils.classify(frame(48, 32, 48, 32), ""));
		Assert.Equal(VRUtils.VRType.Single, VRUtils.classify(null, ""));
	}

	[Fact]
	public void an_arabic_hotspot_shows_its_text_shaped_and_reordered()
	{
		Core core = FocusTests.panorama();
		core.english = false;
		FocusTests.aim(FocusTests.button("FocusButtonVrplayerHotspot"));
		Host.frames(125);
		// نافورة من 1910
		Assert.Equal("1910 \uFEE6\uFEE3 \uFE93\uFEAD\uFEEE\uFED3\uFE8E\uFEE7", core.hotspot_text);
	}

	[Fact]
	public void arabic_text_joins_lam_alef_wraps_lines_and_formats_digits()
	{
		// سَلام 12 سلام: the vowel mark dropped, lam-alef as one final form, Arabic-Indic digits, seven letters a line.
		Assert.Equal("\u0661\u0662 \uFEE1\uFEFC\uFEB3\n\uFEE1\uFEFC\uFEB3",
			ArabicTextUtil.get_text("\u0633\u064E\u0644\u0627\u0645 12 \u0633\u0644\u0627\u0645", RTLService.RTL.NumberFormat.Arabic, false, 7));
	}
}
