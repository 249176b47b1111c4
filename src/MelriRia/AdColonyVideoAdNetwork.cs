/*
 * Connects the AdColony SDK to the game's video ad network base class. Awake reads the app id and
 * placement ids from GameConfig, configures the SDK for landscape and subscribes handlers that
 * keep m_Ad and m_IsAdAvailable in step with SDK events and pass them on through the onCacheVideo,
 * onFailedToLoadVideo, onCloseVideo and onVideoSeen callbacks. CacheVideo requests an interstitial
 * for the first placement. ShowVideoAd plays the stored ad once one has arrived. isVideoAdReady
 * reports the flag that these handlers set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AdColony;

namespace MelriRia
{
	public class AdColonyVideoAdNetwork : VideoAdNetwork
	{
		/// <summary>
		/// Filled from the configuration in Awake, but only the first entry is ever requested.
		/// </summary>
		List<String> placemntsId = new List<string>();
		AdColony.InterstitialAd m_Ad;
		private bool m_IsAdAvailable;

		// Use this for initialization
		void Awake()
		{
			videoAdNetworkId = AdManager.VideoAdNetworkId.AdColony;
			placemntsId = new List<string>();
			string appId = GameConfig.data.AD_COLONY_APP_ID;
			if (GameConfig.data.ADCOLONY_CONFIGURATION != null)
				foreach (AdColonyPlacementConfiguration c in GameConfig.data.ADCOLONY_CONFIGURATION.Values)
					placemntsId.Add(c.adPlacementId);

			AppOptions appOptions = new AppOptions();
			appOptions.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationLandscape;
			AdColony.Ads.Configure(appId, appOptions, placemntsId.ToArray());
			AdColony.Ads.OnConfigurationCompleted+=new Action<List<Zone>>(
				zones =>
				{
				});
			AdColony.Ads.OnRequestInterstitial+=new Action<InterstitialAd>(
				ad_ =>
				{
					// Storing the ad is what lets ShowVideoAd play it later.
					m_Ad=ad_;
					m_IsAdAvailable= true;
					if(onCacheVideo!=null)
						onCacheVideo();
				});
			AdColony.Ads.OnRequestInterstitialFailed+=new Action(
				() =>{
					m_IsAdAvailable= false;
					m_DisplayStatus.videoAdLoadFailed=true;
					if(onFailedToLoadVideo!=null)
						onFailedToLoadVideo(videoAdNetworkId,string.Empty);
					m_Ad=null;
				});
			AdColony.Ads.OnOpened+=new Action<InterstitialAd>(
				ad_ =>
				{	
					m_IsAdAvailable= false;
					m_DisplayStatus.videoAdDisplayed=true;			
				});
			AdColony.Ads.OnClosed+=new Action<InterstitialAd>
				((ad_)=>	
				{
					m_IsAdAvailable= false;
					m_Ad=null;
					if(onCloseVideo!=null)
						onCloseVideo(videoAdNetworkId);
					OnDismissVideo();
				});
			// An expiring ad is dropped and reported as a load failure, so a new CacheVideo call
			// is needed before showing again.
			AdColony.Ads.OnExpiring+= new Action<InterstitialAd>(
				ad_ => 
				{
					m_Ad = null;
					m_IsAdAvailable= false;
					if(onFailedToLoadVideo!=null)
						onFailedToLoadVideo(videoAdNetworkId,"AdcolonyTest Ad Expired");
					m_DisplayStatus.videoAdLoadFailed=true;
				});
			AdColony.Ads.OnIAPOpportunity+=new Action<InterstitialAd, string, AdsIAPEngagementType>(
				(ad_,iapProductId_,engagement_)=>
				{
				});
			AdColony.Ads.OnRewardGranted+=new Action<string, bool, string, int>(
				(zoneId, success, name, amount) => 
				{
					// onVideoSeen fires only on a successful reward, while the close callback and
					// OnDismissVideo run either way.
					if(success && onVideoSeen!=null)
						onVideoSeen(videoAdNetworkId);
					if(onCloseVideo!=null)
						onCloseVideo(videoAdNetworkId);
					OnDismissVideo();
					m_Ad=null;
				});
			AdColony.Ads.OnCustomMessageReceived+= new Action<string,string>(
				(type,message) => 
				{
				}
				);

		}
		
		
		public override void ShowVideoAd()
		{
			// The flag is cleared even when m_Ad is null and nothing plays.
			m_IsAdAvailable= false;
			base.ShowVideoAd();
			if(m_Ad!=null)
				playAd();
		}
		
		public override void CacheVideo()
		{
			base.CacheVideo();
			RequestAd();
		}
		
		void playAd()
		{
			m_DisplayStatus.videoAdDisplayed=true;
			AdColony.Ads.ShowAd(m_Ad);
		}
		
		void RequestAd()
		{
			AdOptions adOptions = new AdOptions();
			adOptions.ShowPrePopup =false;
			adOptions.ShowPostPopup=false;
			// With no configured placements no request is made, so none of the request callbacks
			// ever fire.
			if (placemntsId.Count>0)
				AdColony.Ads.RequestInterstitialAd(placemntsId[0], adOptions);
		}
		
		public override bool isVideoAdReady()
		{
			return m_IsAdAvailable;

		}
	}

}
