// Stand-in for the Chartboost SDK (ChartboostSDK), the rewarded-video ad network: no network, no
// video. A cached ad loads after LoadTime; shown, it plays as the object "Chartboost/RewardedVideo"
// for VideoLength, then completes and closes; a tap on its "Close" button closes it before the end
// (no reward). The SDK's did... events are raised on the frames the host runs. With GAME_NO_ADS=1
// (the host's --no-ads) or without internet no ad loads: each cache request fails.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public enum CBImpressionError
    {
        NoAdFound
    }

    public class Chartboost : MonoBehaviour
    {
        const float LoadTime = 1f;
        const float VideoLength = 3f;
        const int Reward = 1;

        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;

        static Chartboost instance;

        bool cached;
        float loadingUntil = -1f;
        float videoEnd;
        GameObject video;

        /// <summary>Starts the SDK: its object, with no ad cached and no listeners from an earlier start.</summary>
        public static void Create()
        {
            didCacheRewardedVideo = null;
            didFailToLoadRewardedVideo = null;
            didDisplayRewardedVideo = null;
            didCompleteRewardedVideo = null;
            didCloseRewardedVideo = null;
            if (instance) Destroy(instance.gameObject);
            instance = new GameObject("Chartboost").AddComponent<Chartboost>();
            DontDestroyOnLoad(instance.gameObject);
        }

        /// <summary>Asks for an ad; nothing happens while one is cached or loading.</summary>
        public static void cacheRewardedVideo(CBLocation location)
        {
            if (instance && !instance.cached && instance.loadingUntil < 0f)
                instance.loadingUntil = Time.time + LoadTime;
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!instance || instance.video) return;
            if (!instance.cached)
            {
                didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
                return;
            }
            instance.cached = false;
            instance.Play();
            didDisplayRewardedVideo?.Invoke(location);
        }

        void Play()
        {
            video = new GameObject("RewardedVideo");
            video.transform.SetParent(transform, false);
            Button close = new GameObject("Close", typeof(Button)).GetComponent<Button>();
            close.transform.SetParent(video.transform, false);
            close.onClick.AddListener(() => Close(false));
            videoEnd = Time.time + VideoLength;
        }

        void Close(bool completed)
        {
            Destroy(video);
            video = null;
            if (completed) didCompleteRewardedVideo?.Invoke(CBLocation.Default, Reward);
            didCloseRewardedVideo?.Invoke(CBLocation.Default);
        }

        void Update()
        {
            if (video && Time.time >= videoEnd) Close(true);
            if (loadingUntil < 0f || Time.time < loadingUntil) return;
            loadingUntil = -1f;
            if (Environment.GetEnvironmentVariable("GAME_NO_ADS") == "1" || Application.internetReachability == NetworkReachability.NotReachable)
            {
                didFailToLoadRewardedVideo?.Invoke(CBLocation.Default, CBImpressionError.NoAdFound);
                return;
            }
            cached = true;
            didCacheRewardedVideo?.Invoke(CBLocation.Default);
        }
    }
}
