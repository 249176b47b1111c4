using System;
using GoogleMobileAds.Api;
using UnityEngine;
using MelriRia;


namespace MelriRia
{
	/// <summary>
	/// Plays one AdMob interstitial per ShowInterstitial call. It builds a new InterstitialAd for
	/// each request and shows it as soon as it loads.
	/// </summary>
	public class AdMobAdNetwork : AdNetwork
	{
	
		private string adUnitId;
		private InterstitialAd interstitial;
		private string placement;
	
		private void Awake()
		{
			adNetworkId = AdManager.AdNetworkId.AdMob;

		}
	
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}

		public override void ShowInterstitial(string placement)
		{
			InterstitialManager.sharedManager().reportInterstitialCalled(player, placement,
				InterstitialManager.InterstitialSource.ADMOB);

			// This must run before the handlers are attached. It creates or resets this
			// placement's status entry, and the load callbacks index that entry directly.
			base.ShowInterstitial(placement);
			interstitial = new InterstitialAd (GameConfig.data.getAdMobAdUnitId(placement));
			InterstitialAd ad = interstitial;
			// The callbacks read this field, not the argument. Each request's handlers set it,
			// and the ad field, back to their own request before running.
			this.placement = placement;
			// Called when an ad request has successfully loaded.
			interstitial.AdLoaded += (s, e) => { interstitial = ad; this.placement = placement; HandleInterstitialLoaded(s, e); };
			// Called when an ad request failed to load.
			interstitial.AdFailedToLoad += (s, e) => { interstitial = ad; this.placement = placement; HandleInterstitialFailedToLoad(s, e); };
			// Called when an ad is shown.
			interstitial.AdOpened +=  HandleInterstitialOpened;
			// Called when the ad is closing.
			interstitial.AdClosing +=  HandleInterstitialClosing;
			// Called when the ad is closed.
			interstitial.AdClosed += (s, e) => { interstitial = ad; this.placement = placement; HandleInterstitialClosed(s, e); };
			// Called when the ad click caused the user to leave the application.
			interstitial.AdLeftApplication +=  HandleInterstitialLeftApplication;
		
			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder()
				.Build();

			// Load the interstitial with the request.
			interstitial.LoadAd (request);
		}
	
		private void HandleInterstitialLoaded(object sender, EventArgs args)
		{
			print("AdMob:HandleInterstitialLoaded");
			// The ad is marked displayed and reported before Show is called. The status therefore
			// reads true even if Show does not then open the ad.
			if (interstitial.IsLoaded ()) 
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				status.interstitialDisplayed = true;

				InterstitialManager.sharedManager().reportInterstitialShown(player,placement,
					InterstitialManager.InterstitialSource.ADMOB);
				onInterstitialShow(adNetworkId,placement);
				interstitial.Show ();
			}
	
		}
	
		private void HandleInterstitialFailedToLoad(object sender, EventArgs args)
		{
			print("AdMob:HandleInterstitialFailedToLoad");
			InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
			status.interstitialLoadFailed = true;
			onInterstitialLoadFailed(adNetworkId,placement);
		}
	
		private void HandleInterstitialOpened(object sender, EventArgs args)
		{
			print("AdMob:HandleInterstitialOpened");
		}
	
		private void HandleInterstitialClosing(object sender, EventArgs args)
		{
			print("AdMob:HandleInterstitialClosing");
		}
	
		private void HandleInterstitialClosed(object sender, EventArgs args)
		{
			print("AdMob:HandleInterstitialClosed");
			if(interstitial != null)
			{
				// Destroy frees the native ad. The field still points at it until the next
				// ShowInterstitial replaces it.
				interstitial.Destroy();
			}
		}
	
		private void HandleInterstitialLeftApplication(object sender, EventArgs args)
		{
			print("AdMob:HandleInterstitialLeftApplication");
		}
	
	}
		
}
