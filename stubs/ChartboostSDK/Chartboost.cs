// Stand-in for Chartboost's Chartboost: no ad is ever available; caching or showing one fails at once through the failure events with NoAdFound.
using System;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<bool> onPause;

        public static bool isAnyViewVisible() { return false; }
        public static bool isImpressionVisible() { return false; }
        public static bool hasRewardedVideo(CBLocation location) { return false; }
        public static bool hasMoreApps(CBLocation location) { return false; }
        /// <summary>
        /// cacheMoreApps does nothing here and raises no event, whereas Chartboost's loads a More
        /// Apps page to show later.
        /// </summary>
        public static void cacheMoreApps(CBLocation location) { }
        public static void cacheRewardedVideo(CBLocation location) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); }
        public static void showRewardedVideo(CBLocation location) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); }
        public static void showInterstitial(CBLocation location) { didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound); }
    }
}
