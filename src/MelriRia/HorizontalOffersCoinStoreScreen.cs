/*
 * Builds a standalone coin store screen from a prefab. Purchase callbacks and the purchased item's
 * position pass straight through to the embedded horizontal offers panel. Closing, whether from
 * the close button or the back key, goes through the Screen component's own close before it is
 * reported to the store manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The horizontal offers coin store on its own: a screen holding the horizontal offers panel,
	/// dressed with the sale's background and selection bar, and a close button.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class HorizontalOffersCoinStoreScreen : MonoBehaviour, ICoinStoreScreen, IBackButtonListener
	{
		public CombinedCoinStoreHorizontal offers;
		public tk2dUIItem closeButton;

		private Screen screen;

		public CoinStoreManager.OnStorePurchase onStorePurchase
		{
			get { return offers.onStorePurchase; }
			set { offers.onStorePurchase = value; }
		}

		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

		public CoinStoreType type
		{
			get { return CoinStoreType.HORIZONTAL_OFFERS_COIN_STORE; }
		}

		public Vector3 PurchasedItemPosition
		{
			get { return offers.PurchasedItemPosition; }
		}

		/// <summary>
		/// Build the store only through Create. It sets screen, which close needs, and attaches the
		/// close button. The panel gets an empty texture dictionary.
		/// </summary>
		public static HorizontalOffersCoinStoreScreen Create(string resourceRequestTag, GameObject parent, Texture2D backgroundTexture, Texture2D selectionBarTexture)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("HorizontalOffersCoinStoreScreen", resourceRequestTag);
			GameObject instance = (GameObject)Instantiate(prefab);
			instance.transform.parent = parent.transform;

			HorizontalOffersCoinStoreScreen store = instance.GetComponent<HorizontalOffersCoinStoreScreen>();
			store.screen = instance.GetComponent<Screen>();
			store.offers.Construct(resourceRequestTag, backgroundTexture, selectionBarTexture, new Dictionary<string, Texture2D>(), store.screen);
			store.closeButton.OnClick += store.close;
			return store;
		}

		public GameObject getCoinstoreScreenObject()
		{
			return gameObject;
		}

		public void onBackButtonPress()
		{
			close();
		}

		private void close()
		{
			// onCoinStoreClosed fires only after the screen's close completes, and is skipped if
			// no one set it.
			screen.Close(() =>
			{
				if (onCoinStoreClosed != null)
				{
					onCoinStoreClosed();
				}
			});
		}
	}
}
