/*
 * Sets up AdMob interstitials at Start by initializing the plugin, attaching log handlers and
 * requesting the first ad. Each close requests a new ad so one is loading for the next showing.
 */
using UnityEngine;

public class StansController : MonoBehaviour
{
    public void Start()
    {
        GoogleMobileAd.Init();
        GoogleMobileAd.OnInterstitialLoaded += OnInterstisialsLoaded;
		GoogleMobileAd.OnInterstitialOpened += OnInterstisialsOpen;
		GoogleMobileAd.OnInterstitialClosed += OnInterstisialsClosed;
        GoogleMobileAd.OnInterstitialFailedLoading += OnInterstitialFailedLoading;
        GoogleMobileAd.LoadInterstitialAd();
    }

    public void OnInterstisialsLoaded()
    {
        Debug.Log("AdMob AD is loaded");
    }

    public void OnInterstisialsOpen()
    {
		Debug.Log("AdMob AD is Opened" );
    }

    public void OnInterstisialsClosed()
    {
        Debug.Log("AdMob AD is Closed");
		// The closed ad has been used, so another load starts here.
		GoogleMobileAd.LoadInterstitialAd();
    }

    public void OnInterstitialFailedLoading()
    {
        Debug.Log("AdMob AD FAILED LOADING");
    }
}
