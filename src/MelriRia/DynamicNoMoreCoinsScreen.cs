using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The out-of-coins sale from the server (the "DynamicNoMoreCoins" prefab): the sale's image and
	/// one button per coin pack. A pack button buys that pack and reports it through onPurchase with
	/// the sale id; the store button opens the coin store; both close the screen.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class DynamicNoMoreCoinsScreen : MonoBehaviour
	{
		public SpriteRenderer background;
		public tk2dUIItem closeButton;
		public tk2dUIItem openCoinStoreButton;
		public tk2dUIItem[] coinPackButtons;

		public Action onOpenCoinStore;
		public Action<CoinPackData, string, string> onPurchase;

		private List<CoinPackData> coinPacks;
		private string resourceRequestTag;
		private string saleId = string.Empty;

		public static DynamicNoMoreCoinsScreen Create(List<CoinPackData> coinPacks, Transform parent, string resourceRequestTag)
		{
			AnalyticsManager.sharedManager().reportEvent("Opened Dynamic No More Coins");
			GameObject noMoreCoinsPrefab = ResourceManager.sharedManager.LoadPrefab("DynamicNoMoreCoins", resourceRequestTag);
			GameObject noMoreCoinsObject = (GameObject)Instantiate(noMoreCoinsPrefab);
			noMoreCoinsObject.transform.parent = parent;
			DynamicNoMoreCoinsScreen noMoreCoinsScreen = noMoreCoinsObject.GetComponent<DynamicNoMoreCoinsScreen>();
			noMoreCoinsScreen.coinPacks = coinPacks;
			noMoreCoinsScreen.resourceRequestTag = resourceRequestTag;
			return noMoreCoinsScreen;
		}

		void Start()
		{
			closeButton.OnClick += Close;
			openCoinStoreButton.OnClick += onOpenCoinStoreClick;
			// The prefab needs a button for every pack the server sent.
			for (int i = 0; i < coinPacks.Count; i++)
			{
				coinPackButtons[i].GetComponent<CoinPackButton>().setCoinPackID(coinPacks[i].coinPackTag);
				coinPackButtons[i].OnClickUIItem += onBuy;
			}
		}

		// Called once the sale's image has loaded: shows it and, if the sale says so, each pack's
		// coins and price.
		public void Construct(Texture2D backgroundTexture, string saleId, bool showCoinsAmount)
		{
			this.saleId = saleId;
			background.sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), new Vector2(.5f, .5f));
			for (int i = 0; i < coinPacks.Count; i++)
			{
				CoinPackData coinPack = coinPacks[i];
				if (showCoinsAmount)
				{
					int percentage = Mathf.RoundToInt((((float)coinPack.totalCoins - coinPack.coins) / coinPack.coins) * 100);
					coinPackButtons[i].GetComponent<CoinPackButton>().setDisplay(Tools.getNumericFormatString(coinPack.coins), percentage + "%",
						Tools.getNumericFormatString(coinPack.totalCoins), "$" + coinPack.dollars.ToString());
				}
				else
				{
					coinPackButtons[i].GetComponent<CoinPackButton>().setDisplay(string.Empty, string.Empty, string.Empty, string.Empty);
				}
			}
			Dictionary<string, string> parameters = new Dictionary<string, string>() { { "salid", saleId } };
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("DYNAMIC_NO_MORE_COINS_SHOWN", parameters);
		}

		// Where the bought pack's button is, so the coins can fly from it to the balance.
		public Vector3 getPurchasedItemPoistion(string coinPackTag)
		{
			int index = coinPacks.FindIndex(pack => pack.coinPackTag == coinPackTag);
			return coinPackButtons[index].transform.position;
		}

		public void Close()
		{
			GetComponent<Screen>().Close();
		}

		private void onOpenCoinStoreClick()
		{
			Close();
			onOpenCoinStore();
		}

		private void onBuy(tk2dUIItem sender)
		{
			string coinPackTag = sender.GetComponent<CoinPackButton>().coinPackID;
			CoinPackData coinPack = coinPacks.Find(pack => pack.coinPackTag == coinPackTag);
			Dictionary<string, string> parameters = new Dictionary<string, string>() { { "salid", saleId }, { "packID", coinPackTag } };
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("DYNAMIC_NO_MORE_COINS_CLICKED", parameters);
			BillingManager.sharedManager().Buy(coinPackTag, (IPurchasableItem purchasedItem, string reciept) =>
			{
				onPurchase(coinPack, reciept, saleId);
				Close();
			});
		}
	}
}
