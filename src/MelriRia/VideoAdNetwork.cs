/*
 * Base component for video ad networks. Subclasses supply readiness and showing, and use the
 * display status flags and the listener callbacks kept here to report what happened to each video.
 */
using UnityEngine;

namespace MelriRia
{
	public class VideoAdNetwork : MonoBehaviour {
		
		#region Callbacks
		public System.Action<AdManager.VideoAdNetworkId> onVideoSeen;
		public System.Action onDismissRewardedVideo;
		public System.Action<AdManager.VideoAdNetworkId, string> onFailedToLoadVideo;
		public System.Action<AdManager.VideoAdNetworkId> onCloseVideo;
		public System.Action onCacheVideo;
		#endregion
		
		protected AdManager.VideoAdNetworkId videoAdNetworkId;
		protected IPlayer player;
		protected string resourceRequestTag;
		
		private bool isVideoAdShown;
		
		public AdManager.VideoAdNetworkId AdNetworkId { get { return videoAdNetworkId;} }
		
		protected VideoAdDisplayStatus m_DisplayStatus = new VideoAdDisplayStatus();

		protected class VideoAdDisplayStatus
		{
			public bool videoAdDisplayed;
			public bool videoAdLoadFailed;
			
			public bool isBeingProcessed
			{
				// True while neither displayed nor failed, so right after CacheVideo resets both
				// flags the video counts as being processed.
				get{ return videoAdDisplayed == false && videoAdLoadFailed == false; }
			}
		};
		
		protected System.Collections.Generic.Dictionary<string, VideoAdDisplayStatus> interstitialsStatusDictionary = new System.Collections.Generic.Dictionary<string, VideoAdDisplayStatus>();
		
		public bool IsVideoAdDisplayed ()
		{
			return (this.m_DisplayStatus != null && this.m_DisplayStatus.videoAdDisplayed);
		}
		
		public bool IsVideoAdLoadFailed ()
		{
			return (this.m_DisplayStatus != null && this.m_DisplayStatus.videoAdLoadFailed);
		}
		
		public bool IsVideoAdBeingProcessed() {
			return this.m_DisplayStatus  != null && this.m_DisplayStatus.isBeingProcessed;
		}
		
		public virtual void SetPlayer(IPlayer player) {
			this.player = player;
		}
		
		public virtual void ShowVideoAd() {
			isVideoAdShown = true;
		}
		
		/// <summary>
		/// Fires onDismissRewardedVideo at most once per ShowVideoAd call, because the flag is
		/// cleared after the first dismissal.
		/// </summary>
		protected void OnDismissVideo() {
			if(isVideoAdShown) {
				if(onDismissRewardedVideo != null) {
					onDismissRewardedVideo();
				}
				isVideoAdShown = false;
			}
		}

		/// <summary>
		/// Subclasses override this; the base always reports not ready.
		/// </summary>
		public virtual bool isVideoAdReady() {
			return false;
		}
		
		public virtual void CacheVideo() {
			if(m_DisplayStatus != null) {
				m_DisplayStatus.videoAdDisplayed = false;
				m_DisplayStatus.videoAdLoadFailed = false;
			}
		}
		
	}
}
