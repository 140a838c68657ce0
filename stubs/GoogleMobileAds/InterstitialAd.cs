// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), its interstitial ads: no network.
// LoadAd loads an ad at once, or none with GAME_NO_ADS=1 (the host's --no-ads) or without internet;
// Show shows a loaded ad, which the viewer closes, raising OnAdClosed. Each step is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;

        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = Environment.GetEnvironmentVariable("GAME_NO_ADS") != "1" && Application.internetReachability != NetworkReachability.NotReachable;
            Debug.Log("Interstitial " + adUnitId + (loaded ? ": loaded" : ": no ad to load"));
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Interstitial " + adUnitId + ": shown");
            Debug.Log("Interstitial " + adUnitId + ": closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
