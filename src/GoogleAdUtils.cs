using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Shows and hides one bottom banner through the Google Mobile Ads SDK; the ad unit comes from the settings.
/// </summary>
public class GoogleAdUtils
{
	public static BannerView banner = null;

	/// <summary>
	/// The banner is created and requested on the first call, then shown again on later ones.
	/// </summary>
	public static void show()
	{
		if(banner == null)
		{
			banner = new BannerView(Settings.get("ad_unit_id"), AdSize.Banner, AdPosition.Bottom);
			banner.OnAdFailedToLoad += on_ad_failed_to_load;
			banner.LoadAd(new AdRequest.Builder().Build());
		}
		banner.Show();
	}

	public static void hide()
	{
		if(banner != null)
		{
			banner.Hide();
		}
	}

	static void on_ad_failed_to_load(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("GoogleAdUtils: ad failed to load: " + args.Message);
	}
}
