// Stand-in for Unity Ads (UnityEngine.Advertisements). So far only its namespace is needed: the ad
// files (MobileRewarded, MobileRewardedAdmob, MobileInterstitial, MobileRewardedChartboost) and
// CloudLoaderScreen have the using and call nothing in it.
namespace UnityEngine.Advertisements
{
    internal static class Advertisement
    {
    }
}
