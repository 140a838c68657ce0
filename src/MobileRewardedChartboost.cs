/*
 * Wraps the Chartboost rewarded-video API behind IMobileRewarded. Initialise creates the SDK,
 * hooks five event handlers and requests a first cache. The _isLoaded flag is shared state driven
 * only by those events: a cache success sets it, and a display or a load failure clears it. Show
 * stores the caller's two callbacks, which the complete and close handlers each invoke once and
 * then clear. Initialise must run before IsLoaded or Show.
 */
using System;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;

public class MobileRewardedChartboost : IMobileRewarded
{
    private System.Action OnClosed;
    private System.Action OnClosedWithoutReward;

    private CBLocation _chartboostLocation;

    private bool _isLoaded;

    private const bool _autocache = true;

    public MobileRewardedChartboost()
    {

    }

    public void Initialise()
    {
        _isLoaded = false;
        _chartboostLocation = CBLocation.Default;
        // Initialize Chartboost
        Chartboost.Create();

        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;

        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;

        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;

        // Cache an ad
        Chartboost.cacheRewardedVideo(_chartboostLocation);
    }

    /// <summary>
    /// Every call requests another cache and returns the flag as set by the latest event, not by
    /// this request.
    /// </summary>
    public bool IsLoaded()
    {
        Chartboost.cacheRewardedVideo(_chartboostLocation);
        return _isLoaded;
    }

    public void Show(System.Action action, System.Action actionOnClosedWithoutReward)
    {
        // Clearing first means only the callbacks from the latest Show call are kept, and earlier
        // ones are dropped.
        OnClosed = null;
        OnClosedWithoutReward = null;
        OnClosed += action;
        OnClosedWithoutReward += actionOnClosedWithoutReward;
        Chartboost.showRewardedVideo(_chartboostLocation);
    }

    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("MobileRewardedChartboost: void didDisplayRewardedVideo(CBLocation location)");
        // Showing an ad uses up the cached one, so a new cache is requested and the flag stays
        // down until didCacheRewardedVideo fires.
        Chartboost.cacheRewardedVideo(_chartboostLocation);
        _isLoaded = false;
    }

    void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("MobileRewardedChartboost: void didCacheRewardedVideo(CBLocation location)");
        _isLoaded = true;
    }

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log("MobileRewardedChartboost: void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)");
        Debug.Log("error: " + error);
        Chartboost.cacheRewardedVideo(_chartboostLocation);
        _isLoaded = false;
    }

    void didCloseRewardedVideo(CBLocation location)
    {
        Debug.Log("void didCloseRewardedVideo(CBLocation location)");
        Chartboost.cacheRewardedVideo(_chartboostLocation);

        // Closing runs the no-reward callback and then clears it, so a later close cannot run it
        // again.
        if (OnClosedWithoutReward != null)
        {
            OnClosedWithoutReward();
            OnClosedWithoutReward = null;
        }
        else
        {
            Debug.Log("OnClosedWithoutReward is null.");
        }
    }

    void didCompleteRewardedVideo(CBLocation location,
           int reward)
    {
        Chartboost.cacheRewardedVideo(_chartboostLocation);

        // Completing runs the reward callback once, and the no-reward callback is left in place.
        if (OnClosed != null)
        {
            OnClosed();
            OnClosed = null;
        }
        else
        {
            Debug.Log("OnClosed is null.");
        }

        Debug.Log("void didCompleteRewardedVideo(CBLocation location, int reward)");
    }
}
