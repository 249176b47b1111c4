using System;

namespace MelriRia
{
    /// <summary>
    /// The bridge AdMob mediation's custom interstitial event goes through: the game connects its
    /// handler once, and mediation's load and show requests are passed on to it. Without a handler
    /// a load request is never answered, as mediation then times the custom event out.
    /// </summary>
    public class AdMobCustomInterstitial
    {
        private static IAdMobCustomInterstitial handler;

        public static void connectCallBack(IAdMobCustomInterstitial customInterstitial)
        {
            handler = customInterstitial;
        }

        public static void requestInterstitialAd(Action onLoaded)
        {
            if (handler != null)
            {
                handler.requestInterstitialAd(new AdMobCustomInterstitialRequest(onLoaded));
            }
        }

        public static void showInterstitial()
        {
            if (handler != null)
            {
                handler.showInterstitial();
            }
        }
    }
}
