// Stand-in for AdColony's Ads: Configure completes with no zones; no ad is ever available, so every request fails at once through OnRequestInterstitialFailed.
using System;
using System.Collections.Generic;

namespace AdColony
{
    public static class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action OnRequestInterstitialFailed;
        public static event Action<InterstitialAd> OnOpened;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<InterstitialAd, string, AdsIAPEngagementType> OnIAPOpportunity;
        public static event Action<string, bool, string, int> OnRewardGranted;
        public static event Action<string, string> OnCustomMessageReceived;

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds) { OnConfigurationCompleted?.Invoke(new List<Zone>()); }
        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions) { OnRequestInterstitialFailed?.Invoke(); }
        /// <summary>
        /// ShowAd does nothing here and raises no event, whereas AdColony's shows the loaded ad
        /// full screen.
        /// </summary>
        public static void ShowAd(InterstitialAd ad) { }
    }
}
