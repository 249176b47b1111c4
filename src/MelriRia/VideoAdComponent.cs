/*
 * Handles one rewarded-video request through Chartboost's static events. showVideo stores an
 * optional completion callback, starts a loading indicator, subscribes the handlers and asks for a
 * video. Each handler unsubscribes first, and all but one failure case stop loading and call the
 * pending callback. A completed view also reports analytics and passes this instance, carrying
 * coinReward and gemReward, to the success callback.
 */
using System;
using System.Collections.Generic;
using ChartboostSDK;
using Facebook.MiniJSON;
using GarbageBagWithLib;
using Prime31;
using MelriRia;
using UnityEngine;

namespace MelriRia
{
	public class VideoAdComponent
	{
		static readonly string ALERT_NAME = "VideoAdComponent";
		public long coinReward { get; private set; }
		public long gemReward { get; private set; }

		/// <summary>
		/// The events are static, so this flag keeps the handlers attached at most once; attaching
		/// them twice would run each handler twice per event.
		/// </summary>
		bool m_SubscribedToEvents;
		Action<VideoAdComponent> m_OnVideoSeenSuccess;

		public VideoAdComponent(long coin_reward, long gem_reward, Action<VideoAdComponent> on_success)
		{
			coinReward = coin_reward;
			gemReward = gem_reward;
			m_OnVideoSeenSuccess = on_success;
		}

		void unsubscribeEvents()
		{
			if (!m_SubscribedToEvents)
				return;
			
			m_SubscribedToEvents = false;
			
			Chartboost.didCompleteRewardedVideo -= onVideoSeen;
			Chartboost.didFailToLoadRewardedVideo -= onFailedToLoadVideo;
			Chartboost.didCloseRewardedVideo -= onCloseVideo;
		}

		void subscribeEvents()
		{
			if (m_SubscribedToEvents)
				return; // Events already subscribed to.
			
			m_SubscribedToEvents = true;
			
			Chartboost.didCompleteRewardedVideo += onVideoSeen;
			Chartboost.didFailToLoadRewardedVideo += onFailedToLoadVideo;
			Chartboost.didCloseRewardedVideo += onCloseVideo;
		}

		void onVideoSeen(CBLocation cbLoc, int reward)
		{
			// Make sure we remove the events from the listeners when we are done.
			unsubscribeEvents();
			LoadingManager.sharedManager().stopLoading();
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_SEEN, new Dictionary<string, string>() {
				{ "coin_reward", coinReward.ToString() },
				{ "gem_reward", gemReward.ToString() }
			});
			
			if (m_OnVideoSeenSuccess != null)
			{
				m_OnVideoSeenSuccess(this);
			}
			else
			{
				LogManager.sharedManager.LogError( "Chartboost rewarded video seen, but no callback method found!" );
			}

			// Runs after the success callback. showVideo replaces this callback on every call.
			if (m_PendingVideoShowCallback != null) {
				m_PendingVideoShowCallback();
			}
		}

		void onCloseVideo(CBLocation cbLoc)
		{
			// Make sure we remove the events from the listeners when we are done.
			unsubscribeEvents();
			LoadingManager.sharedManager().stopLoading();
			if (m_PendingVideoShowCallback != null) {
				m_PendingVideoShowCallback();
			}
		}

		Action m_PendingVideoShowCallback;

		public void showVideo( Action on_complete = null )
		{
			// Keep track of the original completion callback method if we have one.
			m_PendingVideoShowCallback = on_complete;
			// Every handler path except ImpressionAlreadyVisible stops this indicator.
			LoadingManager.sharedManager().startLoading( 60.0f, "Loading Video...");
			subscribeEvents();
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_PRESSED, new Dictionary<string, string>() {
				{ "coin_reward", coinReward.ToString() },
				{ "gem_reward", gemReward.ToString() }
			});
			Chartboost.showRewardedVideo(CBLocation.locationFromName("FreeCoinsVideoButton"));
		}

		void onFailedToLoadVideo(CBLocation cbLoc, CBImpressionError cbError)
		{
			// Make sure we remove the events from the listeners when we are done.
			unsubscribeEvents();
			// Failure analytics are sent only while no Chartboost view is on screen.
			if( !Chartboost.isAnyViewVisible() )
			{
				AnalyticsManager.sharedManager().reportEventWithStandardParameters( Reporter.REPORT_FREE_COINS_VIDEO_FAILED, new Dictionary<string, string>() {
					{ "error", cbError.ToString() },
				});
			}

			switch (cbError) {
				// A video already on screen is not treated as this request failing. The handlers
				// are attached again so that video's completion or close still reaches this
				// instance, and loading and the callback are left running.
				case CBImpressionError.ImpressionAlreadyVisible:
					subscribeEvents();
					return;
				case CBImpressionError.NoAdFound:					
					if( !Chartboost.isAnyViewVisible() )
					{
						// The alert shows only when no Chartboost view is visible, so it never
						// opens over an ad.
						DialogManager.sharedManager().displayAlert( ALERT_NAME, "There are no videos to watch currently, Try again later!", "Ok", GameConfig.data.FIRST_STAGE );
					}	
					break;
				default:					
					if( !Chartboost.isAnyViewVisible() )
					{
						DialogManager.sharedManager().displayAlert( ALERT_NAME, "Sorry, Something went wrong, Try again later.", "Ok", GameConfig.data.FIRST_STAGE );
					}
					break;
			}
			LoadingManager.sharedManager().stopLoading();
			if (m_PendingVideoShowCallback != null) {
				m_PendingVideoShowCallback();
			}
		}
	}
}
