// Stand-in for the Google Mobile Ads SDK (an ad service): a banner that records whether it is shown and serves no ad.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public string ad_unit_id;
		public AdRequest request;
		public bool visible;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string ad_unit_id, AdSize size, AdPosition position) { this.ad_unit_id = ad_unit_id; }

		// Every request fails as an unfilled one does.
		public void LoadAd(AdRequest request)
		{
			this.request = request;
			OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public void Show() { visible = true; }
		public void Hide() { visible = false; }
	}
}
