using System;

namespace MelriRia
{
    /// <summary>
    /// One load request from AdMob mediation for the custom interstitial; the game answers it with
    /// onAdLoaded.
    /// </summary>
    public class AdMobCustomInterstitialRequest
    {
        private readonly Action onLoaded;

        public AdMobCustomInterstitialRequest(Action onLoaded)
        {
            this.onLoaded = onLoaded;
        }

        public void onAdLoaded()
        {
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
    }
}
