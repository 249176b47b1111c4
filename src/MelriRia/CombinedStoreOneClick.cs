/*
 * Builds the combined store's premium tab. Construct takes the premium packs and the screen, Start
 * pairs each button with a pack by index and wires its tap, and each refresh writes the pack's gem
 * total and price. A tap starts a purchase; when billing calls back, the tab plays the collect
 * sound, keeps the tapped button's position and passes the bought pack and receipt to
 * onStorePurchase.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The premium tab of the combined store: one button per premium pack, showing its gems and
	/// price; a tap buys the pack.
	/// </summary>
	public class CombinedStoreOneClick : MonoBehaviour, ICoinStoreScreen
	{
		public tk2dUIItem[] coinPackButtons;
		public SpriteRenderer background;

		private List<CoinPackData> coinPacks;
		private string resourceRequestTag;
		private Screen m_Screen;
		/// <summary>
		/// Set only when a purchase callback runs; until then it is the zero vector.
		/// </summary>
		private Vector3 m_purchasedItemPosition;

		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

		public CoinStoreType type
		{
			get { return CoinStoreType.ONE_CLICK_COIN_STORE; }
		}

		public Vector3 PurchasedItemPosition
		{
			get { return m_purchasedItemPosition; }
		}

		/// <summary>
		/// Called by the combined store before Start, so the packs are in place when Start builds
		/// the buttons.
		/// </summary>
		public void Construct(string resourceRequestTag, Texture2D backgroundTexture, Dictionary<string, Texture2D> displayOptions, Screen screen)
		{
			this.resourceRequestTag = resourceRequestTag;
			this.coinPacks = CoinStoreManager.instance.getPremiumCoinPacks();
			this.m_Screen = screen;
			if (backgroundTexture != null)
			{
				background.sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), new Vector2(0.5f, 0.5f));
			}
		}

		void Start()
		{
			// Packs and buttons are paired by index up to the shorter list. With 4 packs and 6
			// buttons, the last two buttons get no id and no handler, and they keep their prefab
			// text.
			for (int i = 0; i < coinPacks.Count && i < coinPackButtons.Length; i++)
			{
				OneClickCoinPackButton packButton = coinPackButtons[i].GetComponent<OneClickCoinPackButton>();
				packButton.setCoinPackID(coinPacks[i].coinPackTag);
				coinPackButtons[i].OnClickUIItem += onBuy;
			}
			updateCoinPackDisplays();
		}

		/// <summary>
		/// Switching to this tab shows the current amounts again.
		/// </summary>
		public void onTabClick()
		{
			updateCoinPackDisplays();
		}

		public GameObject getCoinstoreScreenObject()
		{
			// Falls back to this object when Construct was given no screen.
			return m_Screen != null ? m_Screen.gameObject : gameObject;
		}

		private void updateCoinPackDisplays()
		{
			for (int i = 0; i < coinPacks.Count && i < coinPackButtons.Length; i++)
			{
				OneClickCoinPackButton packButton = coinPackButtons[i].GetComponent<OneClickCoinPackButton>();
				packButton.setDisplay(Tools.getNumericFormatString(coinPacks[i].totalDiamonds));
				packButton.SetDollars(coinPacks[i].dollars);
			}
		}

		private void onBuy(tk2dUIItem sender)
		{
			string packID = sender.GetComponent<OneClickCoinPackButton>().coinPackID;
			// The position is taken now, before the asynchronous callback that stores it.
			Vector3 position = sender.transform.position;
			BillingManager.sharedManager().Buy(packID, (IPurchasableItem purchasedItem, string reciept) =>
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag), null);
				m_purchasedItemPosition = position;
				// The pack is looked up by the id that billing returns.
				onStorePurchase(coinPacks.Find(pack => pack.coinPackTag == purchasedItem.Id), reciept);
			});
			// The press is reported right after the buy request, whether or not the purchase
			// completes.
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_BUY_PRESS", new Dictionary<string, string>
			{
				{ "packID", packID },
				{ "source", "combinedStoreOneClick" }
			});
		}
	}
}
