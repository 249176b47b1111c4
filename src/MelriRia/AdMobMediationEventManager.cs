/*
 * Keeps one component that answers AdMob custom interstitial requests. Awake keeps the first
 * instance across scene loads and destroys later duplicates. Start registers it with
 * AdMobCustomInterstitial. Each request is reported as loaded at once.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace MelriRia
{
	public class AdMobMediationEventManager : MonoBehaviour, IAdMobCustomInterstitial
	{

		private static AdMobMediationEventManager _instance;

		public static AdMobMediationEventManager instance 
		{
			get { return _instance; }
		}

		public static void Create()
		{
			GameObject go = new GameObject ("AdMobEventManager");
			go.AddComponent<AdMobMediationEventManager> ();
		}

		void Awake ()
		{
		    if(_instance == null)
		    {
		      DontDestroyOnLoad(gameObject);
		      _instance = this;
		    }
		    else
		    {
		        Destroy(gameObject);
		    }
		}


		void Start()
		{
			AdMobCustomInterstitial.connectCallBack (this);
		}
			
		public void requestInterstitialAd(AdMobCustomInterstitialRequest request)
		{
			// Nothing is fetched; the request is told it loaded immediately.
			request.onAdLoaded ();
		}

		public void showInterstitial()
		{
		}
			
		public void onDestroy()
		{
			
		}
			
		public void onPause()
		{
			
		}
			
		public void onResume()
		{
		}

	}
}
