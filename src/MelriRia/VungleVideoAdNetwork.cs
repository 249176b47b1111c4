/*
 * Adapts the Vungle plugin to the VideoAdNetwork base. Awake tags the network, subscribes to
 * Vungle's playable and finished events, and starts Vungle only when at least one platform app id
 * is set. A playable event becomes the base's cache callback, and an unplayable one becomes its
 * load-failure callback. A finished ad reports a seen video only for a completed view, then
 * reports the close and dismissal. OnDestroy removes the same two handlers.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Rewarded videos from Vungle. Vungle caches by itself once started with the app ids; it says
	/// whether an ad is playable, and a completed view earns the reward.
	/// </summary>
	public class VungleVideoAdNetwork : VideoAdNetwork
	{
		void Awake()
		{
			videoAdNetworkId = AdManager.VideoAdNetworkId.Vungle;

			Vungle.adPlayableEvent += onAdPlayable;
			Vungle.onAdFinishedEvent += onAdFinished;

			if (!string.IsNullOrEmpty(GameConfig.data.VUNGLE_ANDROID_APP_ID) || !string.IsNullOrEmpty(GameConfig.data.VUNGLE_IOS_APP_ID))
			{
				Vungle.init(GameConfig.data.VUNGLE_ANDROID_APP_ID, GameConfig.data.VUNGLE_IOS_APP_ID);
			}
		}

		void OnDestroy()
		{
			Vungle.adPlayableEvent -= onAdPlayable;
			Vungle.onAdFinishedEvent -= onAdFinished;
		}

		private void onAdPlayable(bool playable)
		{
			if (playable)
			{
				if (onCacheVideo != null)
				{
					onCacheVideo();
				}
			}
			else
			{
				// A false playable flag marks the load as failed in the shared display status
				// before listeners are told.
				m_DisplayStatus.videoAdLoadFailed = true;
				if (onFailedToLoadVideo != null)
				{
					onFailedToLoadVideo(videoAdNetworkId, "no Vungle ad available");
				}
			}
		}

		private void onAdFinished(AdFinishedEventArgs args)
		{
			if (args.IsCompletedView && onVideoSeen != null)
			{
				onVideoSeen(videoAdNetworkId);
			}
			// The close is reported whether or not the view completed, so a skipped video still
			// reaches onCloseVideo and OnDismissVideo, only without onVideoSeen.
			if (onCloseVideo != null)
			{
				onCloseVideo(videoAdNetworkId);
			}
			OnDismissVideo();
		}

		public override bool isVideoAdReady()
		{
			return Vungle.isAdvertAvailable();
		}

		public override void ShowVideoAd()
		{
			// The base call runs even when no ad is available; in that case nothing plays and only
			// an error is logged.
			base.ShowVideoAd();
			if (Vungle.isAdvertAvailable())
			{
				m_DisplayStatus.videoAdDisplayed = true;
				Vungle.playAd();
			}
			else
			{
				LogManager.sharedManager.LogError("Video Ad requested when the video ad is not ready!");
			}
		}
	}
}
