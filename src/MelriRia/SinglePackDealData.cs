using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A one-pack sale promotion from the server: success, saleid, image and pack {itemId, dollars,
	/// coins, freecoins, premiumcoins}, with optional timeleft (seconds), packsleft,
	/// displayCoinsNumber and showCloseButton. It is ready once the image is loaded or cached.
	/// </summary>
	public class SinglePackDealData : IPromotionData
	{
		public CoinPackData coinPack { get; private set; }
		public string saleId { get; private set; }
		public bool DisplayCoinsNumber { get; private set; }
		public bool DisplayTimeLeftForPack { get; private set; }
		public bool DisplayNumberOfPacksLeft { get; private set; }
		public int NumberOfPacksLeft { get; private set; }
		public bool showCloseButton { get; private set; }
		public string[] visualIndicationTags { get; private set; }

		private Texture2D m_Texture;
		private string m_ImageUrl;
		private float m_TimeLeftAtLoad;
		private float m_LoadTime;

		/// <summary>
		/// Seconds left of the sale, counted down from when the data was loaded.
		/// </summary>
		public float TimeLeftForPack
		{
			get { return m_TimeLeftAtLoad - (Time.realtimeSinceStartup - m_LoadTime); }
		}

		public virtual string promotionType
		{
			get { return AdManager.SINGLE_PACK_PROMOTION; }
		}

		public virtual string prefabName
		{
			get { return "SinglePackScreen"; }
		}

		public virtual string promotionName
		{
			get { return "Single pack promotion"; }
		}

		public bool isReadyToDisplay
		{
			get
			{
				return saleId != null && coinPack != null && m_ImageUrl != null
					&& (m_Texture != null || CachingManager.instance.hasImageInCache(m_ImageUrl));
			}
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
			CachingManager.instance.LoadImageFromCacheOrWeb(m_ImageUrl, this, (texture, sender) => onLoad(texture), sender => onLoadFailed());
		}

		/// <summary>
		/// A reply without success, saleid, image or a complete pack keeps the earlier data and
		/// calls neither callback; otherwise onSuccess runs once the image has loaded.
		/// </summary>
		public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
		{
			bool success;
			string newSaleId, imageUrl, itemId;
			float dollars, coins, freeCoins;
			if (data == null || !data.GetBoolSafe(out success, "success") || !success
				|| !data.GetStringSafe(out newSaleId, "saleid") || !data.GetStringSafe(out imageUrl, "image")
				|| !data.GetStringSafe(out itemId, "pack", "itemId") || !data.GetFloatSafe(out dollars, "pack", "dollars")
				|| !data.GetFloatSafe(out coins, "pack", "coins") || !data.GetFloatSafe(out freeCoins, "pack", "freecoins"))
			{
				LogManager.sharedManager.LogWarnning(promotionName + " reply is incomplete");
				return;
			}
			int premiumCoins;
			data.GetIntegerSafe(out premiumCoins, "pack", "premiumcoins");

			coinPack = new CoinPackData(itemId, dollars, (long)coins, (long)freeCoins, premiumCoins);
			saleId = newSaleId;
			m_ImageUrl = imageUrl;
			m_Texture = null;

			bool flag;
			DisplayCoinsNumber = !data.GetBoolSafe(out flag, "displayCoinsNumber") || flag;
			showCloseButton = !data.GetBoolSafe(out flag, "showCloseButton") || flag;
			DisplayTimeLeftForPack = data.GetFloatSafe(out m_TimeLeftAtLoad, "timeleft");
			m_LoadTime = Time.realtimeSinceStartup;
			int packsLeft;
			DisplayNumberOfPacksLeft = data.GetIntegerSafe(out packsLeft, "packsleft");
			NumberOfPacksLeft = packsLeft;
			string[] tags;
			visualIndicationTags = data.GetStringArraySafe(out tags, "visualIndicationTags") ? tags : null;

			CachingManager.instance.LoadImageFromCacheOrWeb(m_ImageUrl, this, (texture, sender) =>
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
