/*
 * Shows a store where one tap buys a coin pack. Create loads and instantiates the prefab under a
 * parent, copies the pack list from CoinStoreManager, applies the optional background and coin
 * image, and returns the component. Start links button i to pack i, sets its id and label and
 * routes its click to onBuy. onBuy asks BillingManager for the purchase; its callback plays a
 * sound, records the button's position and hands the matching pack and receipt to onStorePurchase.
 * Closing invokes onCoinStoreClosed, so the caller sets both callbacks.
 */
namespace MelriRia 
{
    using System.Collections.Generic;
    using UnityEngine;

    [RequireComponent(typeof(Screen))]
    public class OneClickCoinStoreScreen : MonoBehaviour, ICoinStoreScreen
    {
        public tk2dUIItem closeButton;
        public tk2dUIItem[] coinPackButtons;

        /// <summary>
        /// Matched to coinPackButtons by index, so there must be at least as many buttons as packs.
        /// </summary>
        public List<CoinPackData> coinPacks;

        public SpriteRenderer background;
        private Texture2D coinTexture;

        public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
        public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

        private string resourceRequestTag = string.Empty;

        public CoinStoreType type { get; private set; }

        private Screen screen;

        private Vector3 m_purchasedItemPosition;

        /// <summary>
        /// World position of the button whose purchase callback ran last, for the caller's effects.
        /// </summary>
        public Vector3 PurchasedItemPosition
        {
            get { return m_purchasedItemPosition; }
        }

        public static OneClickCoinStoreScreen Create(string resourceRequestTag, GameObject parent, Texture2D backgroundTexture, Texture2D coinTexture)
        {
            AnalyticsManager.sharedManager().reportEvent("Opened One Click Coin Store", null);
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("OneClickCoinStoreScreen", resourceRequestTag);

            GameObject screen = Instantiate(prefab) as GameObject;
            OneClickCoinStoreScreen coinstore = screen.GetComponent<OneClickCoinStoreScreen>();
            
            coinstore.coinPacks = CoinStoreManager.instance.getCoinPacks();
            screen.transform.parent = parent.transform;
            coinstore.resourceRequestTag = resourceRequestTag;
            if (backgroundTexture != null)
            {
                coinstore.background.sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), new Vector2(.5f, .5f));
            }
            coinstore.coinTexture = coinTexture;
            // Runs inside Create, before Start, using the packs assigned above; a null texture
            // leaves each button's image unchanged.
            coinstore.setCoinImages();

            return coinstore;
        }

        void Start ()
        {
            // Assigned only in Start, so the property holds its default value until the first
            // frame.
            type = CoinStoreType.ONE_CLICK_COIN_STORE;

            screen = GetComponent<Screen> ();
            closeButton.OnClick += this.onClose;

            for (int i=0;i<coinPacks.Count;i++)
            {
                tk2dUIItem button = coinPackButtons[i];
                OneClickCoinPackButton packButton = button.GetComponent<OneClickCoinPackButton>();
                CoinPackData pack = coinPacks[i];
                packButton.setCoinPackID(pack.coinPackTag);

                // The label shows the pack's totalDiamonds; the button blanks an exact "0".
                string coinsString = Tools.getNumericFormatString(pack.totalDiamonds);
                packButton.setDisplay(coinsString);
                button.OnClickUIItem += onBuy;
                
            }
        }

        private void setCoinImages(){
            for (int i=0;i<coinPacks.Count;i++)
            {
                tk2dUIItem button = coinPackButtons[i];
                OneClickCoinPackButton packButton = button.GetComponent<OneClickCoinPackButton>();
                packButton.setImage(coinTexture);

            }
        }

        private void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition) 
        {
            CoinPackData boughtPack = coinPacks.Find( (pack)=>  {
                return pack.coinPackTag == purchasedItemID;
            });

            m_purchasedItemPosition = purchasedItemPosition;

            LogManager.sharedManager.Log (boughtPack);
            onStorePurchase (boughtPack, reciept);
        }

        private void onItemPurchased(IPurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
        {
            // Find returns null when no pack has the purchased id, and that null is passed on to
            // onStorePurchase.
            CoinPackData boughtPack = coinPacks.Find((pack) => {
                return pack.coinPackTag == purchasedItem.Id;
            });

            m_purchasedItemPosition = purchasedItemPosition;

            LogManager.sharedManager.Log(boughtPack);
            onStorePurchase(boughtPack, reciept);
        }

        private void onBuy(tk2dUIItem sender)
        {
            OneClickCoinPackButton button = sender.GetComponent<OneClickCoinPackButton>();
            // Sound and purchase handling wait for the billing callback, while the analytics event
            // below is sent right away when the button is pressed.
            BillingManager.sharedManager().Buy(button.coinPackID, (IPurchasableItem purchasedItem, string reciept) => {
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag), null);
                this.onItemPurchased(purchasedItem, reciept, sender.transform.position);

                }
            );
            Dictionary<string, string> paramDict = new Dictionary<string, string>(){{"packID", button.coinPackID}};
            AnalyticsManager.sharedManager().reportEvent("Buy Pressed From One Click Coin Store", paramDict);
        }

        void onClose ()
        {
            screen.Close ();

            // The screen is closed first; the callback must be set or this call throws.
            onCoinStoreClosed.Invoke();
        }
        private void OnDestroy()
        {
            onCoinStoreClosed = null;
        }

        public GameObject getCoinstoreScreenObject()
        {
            return this.gameObject;
        }
    }
}
