/*
 * Loads and shows Facebook Audience Network interstitials per placement. ShowInterstitial resets
 * the placement's status and maps the placement to a placement id. It then builds an ad whose
 * delegates set the displayed or load-failed flag and report impressions and clicks. It starts the
 * load and reports the call. With no placement id, the load is marked failed and nothing is
 * reported.
 */
using UnityEngine;
using AudienceNetwork;
using MelriRia;

namespace MelriRia
{
	public class FacebookAudienceAdNetwork : AdNetwork {
		
		AudienceNetwork.InterstitialAd interstitialAd;
		
		public FacebookAudienceAdNetwork () {}
		
		public override void ShowInterstitial (string placement) {

			// Stays false here, so only an empty placement id takes the early-return path.
			bool showDebugAd = false;
			
			base.ShowInterstitial (placement);

			string placementID = GameConfig.data.getFBAudiencePlacementID(placement);
			if(string.IsNullOrEmpty(placementID) || showDebugAd) {
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				status.interstitialLoadFailed = true;
				return;
			}

			AudienceNetwork.InterstitialAd loadingAd = new AudienceNetwork.InterstitialAd(placementID);
			interstitialAd = loadingAd;
			interstitialAd.Register(this.gameObject);

			// Set delegates to get notified on changes or when the user interacts with the ad.
			interstitialAd.InterstitialAdDidLoad = delegate() {

				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				status.interstitialDisplayed = true;

				// Shows the captured ad, not the field, which a later ShowInterstitial call may
				// have replaced.
				loadingAd.Show();
			};
			interstitialAd.InterstitialAdDidFailWithError = delegate(string error) {
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				status.interstitialLoadFailed = true;

				Debug.LogError("Interstitial ad failed to load with error: " + error);
			};
			interstitialAd.InterstitialAdWillLogImpression = delegate() {

				InterstitialManager.sharedManager().reportInterstitialShown(player, placement,
				                                                            InterstitialManager.InterstitialSource.FBAUDIENCE);
			};
			interstitialAd.InterstitialAdDidClick = delegate() {

				InterstitialManager.sharedManager().reportInterstitialClicked(player, placement,
				                                                              InterstitialManager.InterstitialSource.FBAUDIENCE);
			};
			interstitialAd.InterstitialAdWillClose = delegate() {

			};
			
			// Initiate a request to load an ad.
			interstitialAd.LoadAd();
			
			InterstitialManager.sharedManager().reportInterstitialCalled(player, placement,
			                                                             InterstitialManager.InterstitialSource.FBAUDIENCE);
		}
	}
}
