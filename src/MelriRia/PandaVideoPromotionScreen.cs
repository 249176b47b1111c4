/*
 * Shows a promotion screen for a pending video ad and hands that request to the ad manager when
 * the player taps play. Create instantiates the prefab and stores the request on the new
 * component. Start then shows the request's coin reward and reports an open event with both coin
 * and gem rewards. A click passes the same request on and closes the screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class PandaVideoPromotionScreen : MonoBehaviour
	{
		public const string PREFAB_NAME = "PandaVideoScreen";

		private const string REPROT_SCREEN_OPEN = "VIDEO_SCREEN_OPEN";

		// Init data
		private AdManager.VideoAdRequest m_PendingVideoAdRequest;
	
		// UI
		private Screen m_Screen;
	
		[SerializeField]
		private GameObject m_CoinRewardTextObject;
		private ITextComponent m_CoinRewardText;
	
		[SerializeField]
		private tk2dUIItem m_VideoPlayBtn;
	
		/// <summary>
		/// Unity runs Awake inside Instantiate but runs Start later, so the request assigned here
		/// is already set when Start reads its rewards.
		/// </summary>
		public static PandaVideoPromotionScreen Create(AdManager.VideoAdRequest pending_video_ad_request, string request_tag)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(PREFAB_NAME, request_tag);
			GameObject obj = Instantiate(prefab) as GameObject;

			var video_promo_screen = obj.GetComponent<PandaVideoPromotionScreen>();
			video_promo_screen.m_PendingVideoAdRequest = pending_video_ad_request;

			return video_promo_screen;
		}
		
		private void Awake()
		{
			this.m_Screen = this.GetComponent<Screen>();
			// The label is found on the serialized object, not on this one, so that object must
			// carry an ITextComponent.
			this.m_CoinRewardText = this.m_CoinRewardTextObject.GetComponent<ITextComponent>();
		}

		private void Start()
		{
			this.m_CoinRewardText.text = Tools.getNumericFormatString(this.m_PendingVideoAdRequest.coinReward);
		
			this.m_VideoPlayBtn.OnClick += this.onVideoBtnClick;

			AnalyticsManager.sharedManager ().reportEventWithStandardParameters (PandaVideoPromotionScreen.REPROT_SCREEN_OPEN, new Dictionary<string, string> {
				{"coin_reward", this.m_PendingVideoAdRequest.coinReward.ToString()},
				{"gem_reward", this.m_PendingVideoAdRequest.gemReward.ToString()}
			});
		}

		private void onVideoBtnClick()
		{
			// The request goes to the ad manager before the screen closes, so the ad uses the same
			// rewards shown here.
			AdManager.instance.showVideoAd(this.m_PendingVideoAdRequest);

			this.m_Screen.Close();
		}
	
		private void Destroy()
		{
			this.m_VideoPlayBtn.OnClick -= this.onVideoBtnClick;
		}
	}
}
