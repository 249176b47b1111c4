/*
 * Serves the game's own interstitial and sliding ads as an AdNetwork component. ShowInterstitial
 * asks the server for an interstitial for a placement and loads its image through CachingManager.
 * It then raises onShowNetworkInterstitial, or marks the placement as failed. From Start, a
 * coroutine wakes every 120 seconds and, while sliding offers are not paused, fetches a sliding ad
 * through AdManager. It then instantiates the IconSlider prefab to show that ad for a while,
 * reporting calls, shows and clicks to InterstitialManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MelriRia {	
	public class MelriRiaAdNetwork : AdNetwork
	{
		// The amount of possible requests our app can send requests for a sliding ad
		const int SLIDING_AD_INTERVAL_REQUEST_SECONDS = 120;
		
		bool f_isShowSlidingOffers = false;
		private AdData currentSlidingAd;
		
		
		private void Awake() {
			adNetworkId = AdManager.AdNetworkId.MelriRia;
		}
			
		// Use this for initialization
		void Start ()
		{
			// When we start showing sliding offers, start the cooldown timer
			StartShowingSlidingOffers();
		
		}
		
		// Update is called once per frame
		void Update ()
		{	
			
		}
		
		public override void ShowInterstitial(string placement) {
			base.ShowInterstitial(placement);
			
			fetchInterstitial (
				player ,
				placement,
				(InterstitialData successData) => {
				
					// A success without an image URL is dropped: nothing is displayed and no
					// failure is reported.
					if (string.IsNullOrEmpty (successData.ImageURL) != true) {
						displayAd (successData);
					}

				},
				(InterstitialData failureData) => {
					reportInterstitialLoadFailed (placement);
				});
				
			InterstitialManager.sharedManager().reportInterstitialCalled(player , placement , InterstitialManager.InterstitialSource.MELRIRIA);
		}
		
		/// <summary>
		/// Fetches the interstitial.
		/// </summary>
		/// <param name='player'>
		/// Player.
		/// </param>
		/// <param name='onSuccess'>
		/// Call success.
		/// </param>
		/// <param name='onFailure'>
		/// Call failure.
		/// </param>
		public void fetchInterstitial (IPlayer player, string placement, Action<InterstitialData> onSuccess, Action<InterstitialData> onFailure)
		{
			// Prepare the data we need
			InterstitialData ad				= new InterstitialData ();

			// Only the placement is added on top of Reporter's standard player fields. The reply
			// is read as JSON holding an "interstitials" array.
			Dictionary<string, string>parameters 	= new Dictionary<string, string>{ { "placement" , placement} };
			ServerRequest request	= Reporter.getStandardServerRequestWithParameters (player, parameters);
	
			
			//Send the request (one function for any request called via AdManager) to a specific web page
			request.sendRequest ("getinterstitial.php", (successResult) => {
				LogManager.sharedManager.Log ("getinterstitial:" + successResult.text);
				JSONObject json = new JSONObject (successResult.text);
	
				if (json != null && json.IsNull == false) {
					JSONObject interstitials = json.GetField ("interstitials");
					
					// Only the first entry is used, and an empty array goes to onFailure. A null
					// JSON reply skips both branches and reaches onSuccess with an ad whose fields
					// are unset.
					if (interstitials.Count > 0) {
						JSONObject interstitial = interstitials [0];
						
						JSONObject interstitialImageUrl		= interstitial.GetField ("interstitial_image_url");
						JSONObject interstitialAppID		= interstitial.GetField ("ad_url");
						JSONObject interstitialToAppID		= interstitial.GetField ("to_app_id");
						
						// Fill in our new data
						
						ad.ImageURL 				= interstitialImageUrl.str;
						ad.AdURL    				= interstitialAppID.str;
						ad.placement				= placement;
						ad.to_app_id				= interstitialToAppID.str;
						
					} else {
						if(onFailure != null) {
							ad.placement = placement;
							onFailure(ad);
						return;
						}
					}
				}
				
				if(onSuccess != null)
					onSuccess(ad);
				
			},
			(failureResult)=>{
				if(onFailure != null) {
					ad.placement = placement;
					onFailure(ad);
				}
			});			
			
		}
		

		private void displayAd (InterstitialData ad)
		{
			Debug.Log ("loading image: " + ad.ImageURL);
			CachingManager.instance.LoadImageFromCacheOrWeb (ad.ImageURL, this,
				(texture, sender) => {
					// Skips showing while the game is paused with timeScale at zero; the ad is
					// then dropped, not queued, and reported as failed.
					if( 0 < Time.timeScale ) {
						// On success the placement is marked as displayed before
						// onInterstitialShow notifies listeners.
						onShowNetworkInterstitial (texture, ad);
						var status = interstitialsStatusDictionary[ad.placement];
						status.interstitialDisplayed = true;
						onInterstitialShow (adNetworkId, lastInterstitialPlacement);
					} else {
						reportInterstitialLoadFailed (ad.placement);
					}
				},
				(sender) => {
					Debug.LogError ("Could not load Interstitial Image, Not Displaying");
					reportInterstitialLoadFailed (ad.placement);
				});
		}

		// Marks the placement's interstitial as failed to load and tells the listeners.
		private void reportInterstitialLoadFailed (string placement)
		{
			var status = interstitialsStatusDictionary[placement];
			status.interstitialLoadFailed = true;
			onInterstitialLoadFailed (adNetworkId, lastInterstitialPlacement);
		}

		public event Action<Texture2D,InterstitialData> onShowNetworkInterstitial;		

		void StartShowingSlidingOffers() {
			f_isShowSlidingOffers = true;
			StartCoroutine(SlidingAdAppearanceTimer());
		}
		
		public void PauseShowingSlidingOffers() {
			f_isShowSlidingOffers = false;
		}
		
		public void ContinueShowingSlidingOffers() {
			f_isShowSlidingOffers = true;
		}
		
		/// <summary>
		/// Pausing only clears the flag and the loop keeps running. After
		/// ContinueShowingSlidingOffers, the next ad therefore comes at the next 120-second tick,
		/// not at once.
		/// </summary>
		IEnumerator SlidingAdAppearanceTimer() {
			
			while(true) {
				yield return new WaitForSeconds(SLIDING_AD_INTERVAL_REQUEST_SECONDS);
				
				if( f_isShowSlidingOffers ) {
					ShowSlidingAd();
				}
			}
		}
		
		
		void ShowSlidingAd() {
			Debug.Log("Sliding ad called");
			
			AdManager.instance.fetchSlidingAd(player, onSlidingIconReceived );
			InterstitialManager.sharedManager().reportSlidingAdCalled(player);
		}		


		void onSlidingIconReceived(AdData slidingData ) {

			// Sliding ads without an image URL are ignored.
			if(string.IsNullOrEmpty(slidingData.ImageURL) ==false )
				displaySliderAd(slidingData);

		}
		
		void displaySliderAd (AdData ad)
		{
			Debug.Log ("loading image for slider: " + ad.ImageURL);
			// The ad is kept in a field because the image callback passes only the texture and
			// sender; the display coroutine reads it back from there.
			currentSlidingAd = ad;
			CachingManager.instance.LoadImageFromCacheOrWeb (ad.ImageURL, this,
				(texture, sender) => {
					StartCoroutine(displaySliderAdRutine(texture,sender));
				},
				(sender) => {
					Debug.LogError ("Could not load Sliding Ad Image, Not Displaying");
				});
		}
		
		IEnumerator displaySliderAdRutine(Texture2D texture , object sender) {

			AdData ad = currentSlidingAd;

			GameObject sliderPrefab = ResourceManager.sharedManager.LoadPrefab("IconSlider");
			GameObject sliderObject = (GameObject)GameObject.Instantiate(sliderPrefab);
			
			
			AdSlider sliderScript = sliderObject.GetComponent<AdSlider>();
			sliderScript.loadAd(texture ,ad, onSlidingAdClicked);
			// The slider is shown and the show is reported with the ad's duration. It is hidden
			// after at least 2.5 seconds: Duration_Sec 1 waits 2.5 s, and Duration_Sec 10 waits 10
			// s.
			sliderScript.ShowSlider(2);
			
			InterstitialManager.sharedManager().reportSlidingAdShown(player , ad.Duration_Sec);
			
			yield return new WaitForSeconds(Mathf.Max(2.5f,ad.Duration_Sec));
			sliderScript.hideSlider(2);			
			
			
		}
		
		void onSlidingAdClicked() {
			InterstitialManager.sharedManager().reportSlidingAdClicked(player);
		}

	}
}
