using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Static holder of a single interstitial. Initialize must run before LoadNewAd, isLoaded or
/// ShowAd, because they all dereference it.
/// </summary>
public class AdMobManager{
	
	private static InterstitialAd mInterstitialAd;

	// Load Ad after enter the game or close previous Ad.
	public static void Initialize()
	{		
		// Initialize an InterstitialAd.
		mInterstitialAd = new InterstitialAd("YOUR_AD_UNIT_ID");
		// Register for ad events.
		mInterstitialAd.OnAdClosed += HandleOnCloseAd;

		LoadNewAd ();
	}

	public static void LoadNewAd(){
		// Load the interstitial with the request.
		AdRequest request = new AdRequest.Builder().Build();
		mInterstitialAd.LoadAd(request);
	}

	public static bool isLoaded(){
		if (mInterstitialAd.IsLoaded ()) {
			return true;
		} else {
			return false;
		}
	}

	public static void ShowAd(){
		mInterstitialAd.Show ();
	}
	/// <summary>
	/// Reloading on close keeps an ad loading for the next ShowAd call.
	/// </summary>
	public static void HandleOnCloseAd(object sender, EventArgs args)
	{
		// Create new Ad for further launches
		LoadNewAd ();
	}
}
