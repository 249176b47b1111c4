namespace MelriRia
{
    /// <summary>
    /// The game's side of AdMob's custom interstitial event: mediation asks it to load and show its
    /// own interstitial and passes on the app's life-cycle.
    /// </summary>
    public interface IAdMobCustomInterstitial
    {
        void requestInterstitialAd(AdMobCustomInterstitialRequest request);
        void showInterstitial();
        void onDestroy();
        void onPause();
        void onResume();
    }
}
