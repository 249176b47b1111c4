// Stand-in for Audience Network's InterstitialAd: no ad is ever available; LoadAd reports the failure at once through InterstitialAdDidFailWithError.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        public Action InterstitialAdDidLoad { get; set; }
        public Action<string> InterstitialAdDidFailWithError { get; set; }
        public Action InterstitialAdWillLogImpression { get; set; }
        public Action InterstitialAdDidClick { get; set; }
        public Action InterstitialAdWillClose { get; set; }

        public InterstitialAd(string placementId) { }

        public void Register(GameObject gameObject) { }
        public void LoadAd() { InterstitialAdDidFailWithError?.Invoke("No fill"); }
        public bool Show() { return false; }
    }
}
