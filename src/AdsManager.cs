using GoogleMobileAds.Api;
using PelnoNor.Utils;
using UnityEngine;

/// <summary>
/// AdMob ads: a banner from the start and interstitials between games.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public static AdsManager current;

	public string bannerAdUnitId;
	public string interstitialAdUnitId;

	private readonly AdmobAdsHelper _ads = new AdmobAdsHelper();

	private void Awake()
	{
		current = this;
	}

	private void Start()
	{
		_ads.ShowBanner(bannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
	}

	public void LoadInterstitial()
	{
		_ads.LoadInterstitial(interstitialAdUnitId);
	}

	public void ShowInterstitialIfReady()
	{
		_ads.ShowInterstitialIfReady();
	}
}
