using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A "watch a video for a reward" promotion from the server: success, saleid, image, coins,
	/// gems and useDynamicText. It is pending from a good reply until the player watches a video
	/// or closes its screen; only a pending promotion with its image is ready to display.
	/// </summary>
	public class VideoPromoData : IPromotionData
	{
		public readonly static string SCREEN_PREFAB_NAME = typeof(VideoPromoScreen).Name;

		public string SaleId { get; private set; }
		public string Placement { get; private set; }
		public long CoinsReward { get; private set; }
		public int GemsReward { get; private set; }
		public bool UseDynamicText { get; private set; }

		private Texture2D m_Texture;
		private string m_TextureUrl;

		public string promotionType
		{
			get { return AdManager.VIDEO_PROMOTION; }
		}

		public string prefabName
		{
			get { return SCREEN_PREFAB_NAME; }
		}

		public string promotionName
		{
			get { return "Video promotion"; }
		}

		public string[] visualIndicationTags
		{
			get { return null; }
		}

		public bool isReadyToDisplay
		{
			get
			{
				return SaleId != null && m_TextureUrl != null
					&& (m_Texture != null || CachingManager.instance.hasImageInCache(m_TextureUrl));
			}
		}

		public void OnVideoSeen()
		{
			ResetPendingData();
		}

		public void ResetPendingData()
		{
			SaleId = null;
			Placement = null;
			CoinsReward = 0;
			GemsReward = 0;
			m_Texture = null;
			m_TextureUrl = null;
		}

		public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
		{
			if (!isReadyToDisplay)
			{
				LogManager.sharedManager.LogError(promotionName + " is not ready to display!!");
				return;
			}
			if (m_Texture != null)
			{
				onLoad(m_Texture);
				return;
			}
			CachingManager.instance.LoadImageFromCacheOrWeb(m_TextureUrl, this, (texture, sender) => onLoad(texture), sender => onLoadFailed());
		}

		/// <summary>
		/// A reply without success, saleid or image keeps the earlier data and calls neither
		/// callback; otherwise onSuccess runs once the image has loaded.
		/// </summary>
		public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
		{
			bool success;
			string saleId, imageUrl;
			if (data == null || !data.GetBoolSafe(out success, "success") || !success
				|| !data.GetStringSafe(out saleId, "saleid") || !data.GetStringSafe(out imageUrl, "image"))
			{
				LogManager.sharedManager.LogWarnning(promotionName + " reply is incomplete");
				return;
			}
			float coins;
			int gems;
			bool useDynamicText;
			data.GetFloatSafe(out coins, "coins");
			data.GetIntegerSafe(out gems, "gems");
			data.GetBoolSafe(out useDynamicText, "useDynamicText");

			SaleId = saleId;
			Placement = placement;
			CoinsReward = (long)coins;
			GemsReward = gems;
			UseDynamicText = useDynamicText;
			m_TextureUrl = imageUrl;
			m_Texture = null;

			CachingManager.instance.LoadImageFromCacheOrWeb(m_TextureUrl, this, (texture, sender) =>
			{
				m_Texture = texture;
				if (onSuccess != null) onSuccess(this, placement);
			}, sender =>
			{
				LogManager.sharedManager.LogError("Could not load " + promotionName + " image");
				if (onFailure != null) onFailure();
			});
		}
	}
}
