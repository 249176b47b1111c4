// Stand-in for AdMob's InterstitialAd: no ad is ever available; LoadAd raises AdFailedToLoad at once and nothing loads or shows.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" }); }
        public bool IsLoaded() { return false; }
        public void Show() { }
        public void Destroy() { }
    }
}
