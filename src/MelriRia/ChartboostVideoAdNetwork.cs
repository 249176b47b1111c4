/*
 * Wraps Chartboost rewarded video at the HomeScreen location. Awake turns Chartboost's completion,
 * dismiss, close, cache and load-failure events into the VideoAdNetwork callbacks and status.
 * CacheVideo and ShowVideoAd first check whether a video is available.
 */
using ChartboostSDK;
using UnityEngine;

namespace MelriRia
{
	public class ChartboostVideoAdNetwork : VideoAdNetwork
	{
		public ChartboostVideoAdNetwork ()
		{
		}

		void Awake ()
		{
			videoAdNetworkId = AdManager.VideoAdNetworkId.Chartboost;

			Chartboost.didCompleteRewardedVideo += delegate(CBLocation cb, int reward) {
				if (onVideoSeen != null) {
					onVideoSeen (videoAdNetworkId);
				}
			};

			Chartboost.didDismissRewardedVideo += delegate(CBLocation cb) {
				OnDismissVideo();
			};

			Chartboost.didFailToLoadRewardedVideo += delegate(CBLocation cbLocation, CBImpressionError cbImpressionError) {
				switch(cbImpressionError)
				{
				// A failure while a video is already showing changes nothing.
				case CBImpressionError.ImpressionAlreadyVisible:
					return;
				case CBImpressionError.NoAdFound:
					// No ad found marks the load as failed without calling onFailedToLoadVideo.
					// Other errors call it with the error name before marking.
					break;
				default:
					if(onFailedToLoadVideo!= null)
					{
						onFailedToLoadVideo(videoAdNetworkId, cbImpressionError.ToString());
					}


					break;
				}

				m_DisplayStatus.videoAdLoadFailed = true;
			};
			Chartboost.didCloseRewardedVideo += delegate(CBLocation cbLocation) {
				if (onCloseVideo != null) {
					onCloseVideo (videoAdNetworkId);
				}
			};

			Chartboost.didCacheRewardedVideo += delegate(CBLocation cbLoactaion) {
				onCacheVideo(cbLoactaion);
			};
		}

		void onCacheVideo (CBLocation loc)
		{
			// Refers to the base class's onCacheVideo member, which this private method's name
			// hides.
			if( base.onCacheVideo != null ) 
			{
				base.onCacheVideo.Invoke ();
			}
		}

		public override void CacheVideo ()
		{
			base.CacheVideo ();

			// Skips the cache request when a HomeScreen video is already available.
			if (!isVideoAdReady ()) {
				Chartboost.cacheRewardedVideo (CBLocation.HomeScreen);
			}


		}

		public override bool isVideoAdReady ()
		{
			if (Chartboost.hasRewardedVideo (CBLocation.HomeScreen)) {
				return true;
			}
			return false;
		}

		public override void ShowVideoAd ()
		{
			base.ShowVideoAd ();

			if (Chartboost.hasRewardedVideo (CBLocation.HomeScreen)) {
				Chartboost.showRewardedVideo (CBLocation.HomeScreen);

			} else {
				LogManager.sharedManager.LogError ("Video Ad requested when the video ad is not ready!");
			}

		}
	}

}
