/*
 * Wraps Google Mobile Ads to hold at most one interstitial and one banner, each replaced when
 * loaded again. Every request includes all test device ids added so far, so AddTestDevice affects
 * only loads made after it is called.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace PelnoNor.Utils
{
	public class AdmobAdsHelper
	{
		private InterstitialAd _interstitial;
		private BannerView _bannerView;
		private readonly List<string> _testDeviceIds = new List<string>();

		public void AddTestDevice(string deviceId)
		{
			_testDeviceIds.Add(deviceId);
		}

		public void LoadInterstitial(string adUnitId)
		{
			var requestBuilder = new AdRequest.Builder();
			foreach (string testDeviceId in _testDeviceIds)
			{
				requestBuilder.AddTestDevice(testDeviceId);
			}

			// Each load replaces the previous interstitial, which is destroyed first.
			if (_interstitial != null)
			{
				// The previous interstitial is destroyed before its reference is overwritten.
				_interstitial.Destroy();
			}
			_interstitial = new InterstitialAd(adUnitId);
			_interstitial.LoadAd(requestBuilder.Build());
		}

		public bool ShowInterstitialIfReady()
		{
			// Returns false when no interstitial has loaded yet, so callers can skip showing one.
			if (_interstitial != null && _interstitial.IsLoaded())
			{
				_interstitial.Show();
				return true;
			}

			return false;
		}

		public void ShowBanner(string admobUnitId, AdSize adSize, AdPosition adPosition)
		{
			var requestBuilder = new AdRequest.Builder();
			foreach (string testDeviceId in _testDeviceIds)
			{
				requestBuilder.AddTestDevice(testDeviceId);
			}

			// Any existing banner is hidden and destroyed before the new one is created.
			DestroyBanner();
			_bannerView = new BannerView(admobUnitId, adSize, adPosition);
			_bannerView.LoadAd(requestBuilder.Build());
		}

		public void DestroyBanner()
		{
			if (_bannerView != null)
			{
				_bannerView.Hide();
				_bannerView.Destroy();
				// Cleared so that a second DestroyBanner call does nothing.
				_bannerView = null;
			}
		}
	}
}
