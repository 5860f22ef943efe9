// Stands in for the Google Mobile Ads plugin: ads load at once and print when shown.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }

			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class InterstitialAd
	{
		bool _loaded;

		public InterstitialAd(string adUnitId) { }

		/// <summary>
		/// Loading completes at once in this stub; the real SDK loads over the network and reports
		/// later.
		/// </summary>
		public void LoadAd(AdRequest request) { _loaded = true; }
		public bool IsLoaded() { return _loaded; }

		public void Show()
		{
			_loaded = false;
			Console.WriteLine("Ad: interstitial shown");
		}

		public void Destroy() { }
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize size, AdPosition position) { }

		public void LoadAd(AdRequest request) { }
		public void Hide() { }
		public void Destroy() { }
	}
}
