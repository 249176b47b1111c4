/*
 * Connects Chartboost's static interstitial events to the AdNetwork status and callbacks. Display
 * and load-failure events look up the status by the location's name. They then notify listeners
 * with the last requested placement. The onPause event pauses or resumes the game through
 * PauseManager under the key "chartboost".
 */
using MelriRia;
using UnityEngine;

namespace MelriRia
{
	public class ChartboostAdNetwork : AdNetwork
	{
		private void Awake()
		{
			adNetworkId = AdManager.AdNetworkId.Chartboost;

			ChartboostSDK.Chartboost.didClickInterstitial += delegate(ChartboostSDK.CBLocation interstitial)
			{
				InterstitialManager.sharedManager().reportInterstitialClicked(player,interstitial.ToString(),
					InterstitialManager.InterstitialSource.CHARTBOOST);
			};

			ChartboostSDK.Chartboost.didDisplayInterstitial += delegate(ChartboostSDK.CBLocation interstitial)
			{
				// The indexer throws if no ShowInterstitial call has registered this location name
				// as a placement.
				InterstitialDisplayStatus status = interstitialsStatusDictionary[interstitial.ToString()];
				status.interstitialDisplayed = true;

				InterstitialManager.sharedManager().reportInterstitialShown(player,interstitial.ToString(),
					InterstitialManager.InterstitialSource.CHARTBOOST);
				// Listeners get the last placement passed to ShowInterstitial, not the location
				// reported by the event.
				onInterstitialShow(adNetworkId,lastInterstitialPlacement);
			};

			ChartboostSDK.Chartboost.didDismissInterstitial += delegate(ChartboostSDK.CBLocation interstitial)
			{
				AnalyticsManager.sharedManager().reportEvent("interstitial was dismissed", null);
				onInterstitialClosed(adNetworkId,lastInterstitialPlacement);
			};

			ChartboostSDK.Chartboost.onPause += delegate(bool paused)
			{
				if(paused)
				{
					PauseManager.sharedManager().Pause("chartboost");
				}
				else
				{
					PauseManager.sharedManager().UnPause("chartboost");
				}
			};


			ChartboostSDK.Chartboost.didFailToLoadInterstitial += delegate(ChartboostSDK.CBLocation cbLocation, ChartboostSDK.CBImpressionError error)
			{
				InterstitialDisplayStatus status = interstitialsStatusDictionary[cbLocation.ToString()];
				status.interstitialLoadFailed = true;

				onInterstitialLoadFailed(adNetworkId,lastInterstitialPlacement);
			};
		}

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public override void ShowInterstitial (string placement)
		{
			// Runs first so the status entry exists before any Chartboost callback can look it up.
			base.ShowInterstitial (placement);

			ChartboostSDK.Chartboost.showInterstitial (ChartboostSDK.CBLocation.locationFromName (placement));

			InterstitialManager.sharedManager().reportInterstitialCalled(player,placement,
				InterstitialManager.InterstitialSource.CHARTBOOST);
		}
	}


}
