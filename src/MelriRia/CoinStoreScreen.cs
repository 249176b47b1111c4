/*
 * Builds and runs a single-page coin store. The static Create factory loads the prefab, fills it
 * with the pack list and default pack from CoinStoreManager, and parents it. Unity's Start then
 * binds each pack to a button, picks the first selection and formats the labels. Tapping a pack
 * moves the selection, and the buy button sends the selected pack ID to BillingManager. The
 * billing callback maps the bought item back to its CoinPackData and forwards it with the receipt
 * to onStorePurchase, while the close button closes the Screen and then invokes onCoinStoreClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// The Screen must sit on the same object, because Start fetches it with GetComponent and
    /// onClose closes it.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class CoinStoreScreen : MonoBehaviour, ICoinStoreScreen
    {
        public tk2dUIItem closeButton;
		public tk2dUIItem buyButton;
		public tk2dUIItem[] coinPackButtons;
        public List<CoinPackData> coinPacks;

        private Screen screen;
        private Vector3 m_purchasedItemPosition;
        /// <summary>
        /// Holds the world position of the last tapped pack button. It stays at its default of zero
        /// until a pack is tapped, and it is handed to the purchase handler as the item position.
        /// </summary>
        private Vector3 m_SelectedPackPosition;
        public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
        public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
        public CoinStoreType type { get; private set; }

        private string selectedPackID;
        private string defaultCoinPack = string.Empty;
        private string resourceRequestTag = string.Empty;
        public Vector3 PurchasedItemPosition
        {
            get { return m_purchasedItemPosition; }
        }

        /// <summary>
        /// The fields set here are read in Start, which Unity runs after Instantiate returns, so
        /// they are in place before the buttons are built.
        /// </summary>
        public static CoinStoreScreen Create(string resourceRequestTag, GameObject parent)
        {
			AnalyticsManager.sharedManager().reportEvent("Opened Regular Coin Store");
            GameObject coinStoreScreenPrefab = ResourceManager.sharedManager.LoadPrefab("CoinStoreScreen", resourceRequestTag);
            GameObject coinStoreScreenObject = (GameObject)GameObject.Instantiate(coinStoreScreenPrefab);

            CoinStoreScreen coinStoreScreen = coinStoreScreenObject.GetComponent<CoinStoreScreen>();
            coinStoreScreen.coinPacks = CoinStoreManager.instance.getCoinPacks();
            coinStoreScreen.defaultCoinPack = CoinStoreManager.instance.getDefaultCoinPack();

            coinStoreScreenObject.transform.parent = parent.transform;
            coinStoreScreen.resourceRequestTag = resourceRequestTag;
            return coinStoreScreen;
        }

        private void Start()
        {
            type = CoinStoreType.REGULAR_COIN_STORE;
			buyButton.OnClickUIItem += onBuy;
            screen = GetComponent<Screen>();
            closeButton.OnClick += onClose;

            // The configured default counts only when it starts with "coinpack" and some pack tag
            // ends with it; otherwise the first pack is preselected.
            bool isCoinPackValid = isValidCoinPack(defaultCoinPack);

            // Each pack is paired with the button at the same index, so coinPackButtons needs at
            // least as many entries as coinPacks.
            for (int i = 0; i < coinPacks.Count; i++)
            {
                tk2dUIItem button = coinPackButtons[i];
                CoinPackButton coinPackButton = button.GetComponent<CoinPackButton>();
                CoinPackData coinPack = coinPacks[i];
                coinPackButton.setCoinPackID(coinPack.coinPackTag);

                if (isCoinPackValid)
                {
                    // Matching is by suffix: a default of "coinpack5" selects a pack tagged
                    // "store.coinpack5". If several tags match, every match is shown as selected,
                    // but the last one becomes selectedPackID.
                    if (coinPack.coinPackTag.EndsWith(defaultCoinPack))
                    {
                        selectedPackID = coinPack.coinPackTag;
                        coinPackButton.setIsSelected(true);
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        selectedPackID = coinPack.coinPackTag;
                        coinPackButton.setIsSelected(true);
                    }
                }

				string totalCoinString = Tools.getNumericFormatString(coinPack.totalCoins);

                string price = "$" + coinPack.dollars.ToString();
                long actualCoins = coinPack.coins;
                // Gives the bonus share. With coins 1000 and totalCoins 1200, (1200 - 1000) / 1000
                // * 100 = 20, shown as "20%". The float cast keeps the division from truncating.
                int percentage = Mathf.RoundToInt((((float)coinPack.totalCoins - actualCoins) / actualCoins) * 100);

                string normalInAppCoins = Tools.getNumericFormatString(actualCoins);
                coinPackButton.setDisplay(normalInAppCoins, percentage + "%", totalCoinString, price);

				button.OnClickUIItem += onSelect;
            }
        }

        private void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
		{
            // List.Find returns null when no pack tag equals the ID, and that null is what gets
            // logged and forwarded.
            CoinPackData purchasedPack = coinPacks.Find(delegate(CoinPackData pack)
			                                            {
                return pack.coinPackTag == purchasedItemID;
			});
            m_purchasedItemPosition = purchasedItemPosition;
            LogManager.sharedManager.Log(purchasedPack);
            onStorePurchase(purchasedPack, reciept);
        }

        private void onItemPurchased(IPurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
        {
            CoinPackData purchasedPack = coinPacks.Find(delegate (CoinPackData pack)
            {
                return pack.coinPackTag == purchasedItem.Id;
            });
            m_purchasedItemPosition = purchasedItemPosition;
            LogManager.sharedManager.Log(purchasedPack);
            onStorePurchase(purchasedPack, reciept);
        }

        /// <summary>
        /// Clears every pack button before marking the sender, so only the tapped pack stays
        /// highlighted.
        /// </summary>
        private void onSelect(tk2dUIItem sender)
        {
            foreach (tk2dUIItem button in coinPackButtons)
            {
                CoinPackButton coinPackButton = button.GetComponent<CoinPackButton>();
                coinPackButton.setIsSelected(false);
            }

            CoinPackButton buttonSender = sender.GetComponent<CoinPackButton>();
            buttonSender.setIsSelected(true);
            selectedPackID = buttonSender.coinPackID;
            m_SelectedPackPosition = sender.transform.position;
        }

        private void onBuy(tk2dUIItem sender)
        {
            // The lambda runs when BillingManager reports the purchase. It plays the collect sound
            // and passes the item on with the tapped button's position.
            BillingManager.sharedManager().Buy(selectedPackID,
                                                (IPurchasableItem purchasedItem, string reciept) => 
                                                {
                                                    SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag), null);
                                                    onItemPurchased(purchasedItem, reciept, m_SelectedPackPosition);
                                                });
			
			Dictionary<string, string> eventProperties = new Dictionary<string, string>
			{
				{ "packID", selectedPackID }
			};
            AnalyticsManager.sharedManager().reportEvent("Buy Pressed From Regular Store", eventProperties);
        }

        private bool isValidCoinPack(string coinPack)
        {
            // Null, or a string without the "coinpack" prefix, fails at once; any other string
            // needs a pack whose tag ends with it.
            if (coinPack == null || coinPack.StartsWith("coinpack") == false) { return false; }

            foreach (CoinPackData coinPackData in coinPacks)
            {
                if (coinPackData.coinPackTag.EndsWith(coinPack))
                {
                    return true;
                }
            }

            return false;
        }

		private void onClose()
		{
			// The screen is closed before listeners are told, so onCoinStoreClosed handlers run
			// after Close has been requested.
			screen.Close ();
            onCoinStoreClosed();
		}

        private void OnDestroy()
        {
            // Dropping the close callback on destroy releases the listener the store was holding.
            onCoinStoreClosed = null;
        }

        public GameObject getCoinstoreScreenObject()
        {
            return gameObject;
        }
    }
}
