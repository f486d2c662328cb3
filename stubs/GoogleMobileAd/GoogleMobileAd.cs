// Stand-in for the AdMob plug-in's GoogleMobileAd: interstitials load, open and close a blank ad on the player loop.
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public static class GoogleMobileAd
{
	public static event Action OnInterstitialLoaded;
	public static event Action OnInterstitialOpened;
	public static event Action OnInterstitialClosed;
	public static event Action OnInterstitialFailedLoading;

	static bool loaded;

	public static void Init() { Debug.Log("GoogleMobileAd.Init"); }

	public static void LoadInterstitialAd()
	{
		AdPlayer.Later(delegate {
			loaded = true;
			Raise(OnInterstitialLoaded);
		});
	}

	// A loaded ad opens, then closes on the next frame; it is used up.
	public static void ShowInterstitialAd()
	{
		if (!loaded) {
			Debug.Log("GoogleMobileAd: no interstitial loaded");
			return;
		}
		loaded = false;
		Debug.Log("GoogleMobileAd: blank interstitial shown");
		AdPlayer.Later(delegate {
			Raise(OnInterstitialOpened);
			AdPlayer.Later(delegate { Raise(OnInterstitialClosed); });
		});
	}

	static void Raise(Action e)
	{
		if (e != null)
			e();
	}
}
