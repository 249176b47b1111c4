/*
 * Runs the horizontal coin-pack tab of the combined store. Construct is called by the parent
 * before Unity's Start; it loads the packs and default pack from CoinStoreManager, applies the
 * background and selector textures, and subscribes to the Screen's slide-in finish. Start binds
 * packs to buttons, picks the first selection, formats labels and notes whether any pack is
 * discounted. After slide-in or a tab click, onScreenAnimationFinish plays the discount banner and
 * the per-button coin animations. A tap moves the selector bar and, when oneClickPurchase is set,
 * buys at once; otherwise the buy button buys, and the billing callback maps the item back to its
 * pack for onStorePurchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class CombinedCoinStoreHorizontal : MonoBehaviour, ICoinStoreScreen
    {
        public tk2dUIItem buyButton;
        public tk2dUIItem[] coinPackButtons;
        public List<CoinPackData> coinPacks;
        public SpriteRenderer background;
        public SpriteRenderer selector;
        public GameObject discountObject;
        /// <summary>
        /// Start sets this when any bound pack has a nonzero discount; it gates the banner
        /// animation.
        /// </summary>
        private bool m_ShouldDisplayDiscount;

        private Screen m_Screen;
        private Vector3 m_purchasedItemPosition;
        /// <summary>
        /// Zero means no pack button has been tapped yet. In that case InitiatePurchase falls back
        /// to the selected pack's button position.
        /// </summary>
        private Vector3 m_SelectedPackPosition = Vector3.zero;
        private Dictionary<string, Texture2D> displayOptions;
        public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
        public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
        public CoinStoreType type { get; private set; }

        /// <summary>
        /// When true, tapping a pack buys it straight away instead of waiting for the buy button.
        /// </summary>
        public bool oneClickPurchase;
        private string selectedPackID;
        /// <summary>
        /// Sets the pivot for display-option sprites; the default (0, 0.5) anchors them at the
        /// middle of their left edge.
        /// </summary>
        public Vector2 DisplayOptionsPivotPoint = new Vector2(0.0f,0.5f);
        /// <summary>
        /// When true, the price is split at the decimal point and the part after it is wrapped in
        /// sup tags.
        /// </summary>
        public bool UsePriceAmountFractionFormating = true;
        private string defaultCoinPack = string.Empty;
        private string resourceRequestTag = string.Empty;
        public Vector3 PurchasedItemPosition
        {
            get { return m_purchasedItemPosition; }
        }

        public void Construct(string resourceRequestTag, Texture2D backgroundTexture, Texture2D selectorTexture, 
                                Dictionary<string, Texture2D> displayOptions, Screen screen)
        {
            this.coinPacks = CoinStoreManager.instance.getCoinPacks();
            this.defaultCoinPack = CoinStoreManager.instance.getDefaultCoinPack();
            this.resourceRequestTag = resourceRequestTag;
            this.displayOptions = displayOptions;

            // Both textures must be present to replace the sprites; if either is null, the
            // prefab's own sprites are kept. Each new sprite spans the whole texture, is centred,
            // and uses 1 pixel per world unit.
            if (backgroundTexture != null && selectorTexture != null)
            {
                this.background.sprite = Sprite.Create(backgroundTexture,
                                                       new Rect(0, 0, backgroundTexture.width, backgroundTexture.height),
                                                       new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);

                this.selector.sprite = Sprite.Create(selectorTexture,
                                                        new Rect(0, 0, selectorTexture.width, selectorTexture.height),
                                                        new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);
            }

            this.m_Screen = screen;
            // Finishing the slide-in is what triggers the discount animations.
            this.m_Screen.onFinishSlideIn += onScreenAnimationFinish;
        }

        /// <summary>
        /// Resets every label to its starting text, then replays the same animations that run after
        /// slide-in.
        /// </summary>
        public void onTabClick()
        {
            updateCoinPackDisplays();
            onScreenAnimationFinish();
        }

        private void onScreenAnimationFinish()
        {
            if (m_ShouldDisplayDiscount && discountObject != null)
            {
                discountObject.SetActive(true);
                // The banner fades from transparent to white in 0.25 s, then the material's
                // _ScrollTexColor tweens to clear over 0.75 s. The chain plays the two steps in
                // order.
                GoTweenChain goTweenChain = new GoTweenChain();
                discountObject.GetComponent<SpriteRenderer>().color = Color.clear;
                goTweenChain.append(Go.to(discountObject.GetComponent<SpriteRenderer>(), 0.25f, new GoTweenConfig().colorProp("color", Color.white)));
                goTweenChain.append(Go.to(discountObject.GetComponent<Renderer>(), 0.75f, new GoTweenConfig().materialColor(Color.clear, "_ScrollTexColor")));
                goTweenChain.play();
            }

            // Only discounted packs animate, each on the button at the same index as its pack.
            for (int i = 0; i < coinPacks.Count; i++)
            {
                var pack = coinPacks[i];
                if (pack.coinDiscountPercent != 0)
                {
                    tk2dUIItem button = coinPackButtons[i];
                    HorizontalCoinPackButton coinPackButton = button.GetComponent<HorizontalCoinPackButton>();
                    if (coinPackButton.previousTotalCoinsTextObj != null)
                    {
                        // Buttons with a previous-total text object run their own transition; the
                        // others animate the total text towards the pack's totalCoins.
                        coinPackButton.StartCoroutine(coinPackButton.showDiscountTransitionAnimation());
                    }
                    else
                    {
                        string normalTotalCoins = Tools.getNumericFormatString(pack.totalCoins);
                        coinPackButton.StartCoroutine(coinPackButton.updateCoinAmountAnimation(coinPackButton.totalCoinsTextObj, normalTotalCoins));
                    }

                    if (coinPackButton.freeCoinsTextObj != null)
                    {
                        // The free amount animated here comes from discountFreeCoins, not from the
                        // freeCoins that Start passes to setDisplay.
                        string freeCoin = Tools.getNumericFormatString(pack.discountFreeCoins);
                        coinPackButton.StartCoroutine(coinPackButton.updateCoinAmountAnimation(coinPackButton.freeCoinsTextObj, freeCoin));
                    }
                    
                }
            }
        }

        private void Start()
        {
            type = CoinStoreType.HORIZONTAL_OFFERS_COIN_STORE;
            buyButton.OnClickUIItem += onBuy;

            bool isCoinPackValid = isValidCoinPack(defaultCoinPack);
            bool shouldDisplayDiscountAnimation = false;
            for (int i = 0; i < coinPacks.Count; i++)
            {
                // Packs beyond the last button are skipped, so a short button array simply shows
                // fewer packs.
                if (i >= coinPackButtons.Length)
                {
                    break;
                }

                tk2dUIItem button = coinPackButtons[i];
                HorizontalCoinPackButton coinPackButton = button.GetComponent<HorizontalCoinPackButton>();
                CoinPackData coinPack = coinPacks[i];
                coinPackButton.setCoinPackID(coinPack.coinPackTag);

                // Packs marked SURPRISE hide their free and total coin amounts.
                if (coinPack.DisplayProperties.Contains("SURPRISE"))
                {
                    coinPackButton.freeCoinsTextObj.SetActive(false);
                    coinPackButton.totalCoinsTextObj.SetActive(false);
                }

                // The first display property that is a key in displayOptions supplies an overlay
                // sprite; if none matches, the button keeps its look.
                Sprite displayOptionSprite = getSpriteForDisplayProperties(coinPack.DisplayProperties);
                if (displayOptionSprite != null)
                {
                    coinPackButton.setDisplayOptionSprite(displayOptionSprite);
                }

                if (isCoinPackValid)
                {
                    // Uses the same suffix rule as isValidCoinPack: a default of "coinpack5"
                    // matches a tag ending in "coinpack5".
                    if (coinPack.coinPackTag.EndsWith(defaultCoinPack))
                    {
                        selectedPackID = coinPack.coinPackTag;
                        setSelected(coinPackButton);
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        selectedPackID = coinPack.coinPackTag;
                        setSelected(coinPackButton);
                    }
                }

				string totalCoinString = Tools.getNumericFormatString(coinPack.totalCoins);
                string freeCoinsString = Tools.getNumericFormatString(coinPack.freeCoins);

				string price = "$" + coinPack.dollars.ToString();
                if (UsePriceAmountFractionFormating)
                {
                    string[] splitDollars = coinPack.dollars.ToString().Split(new char[]{'.'});
                    // For example, dollars 4.99 splits into "4" and "99", giving
                    // "$4<sup>99</sup>".
                    price = "$"+splitDollars[0]+"<sup>"+splitDollars[1]+"</sup>";
                }
                
                string normalInAppCoins = Tools.getNumericFormatString(coinPack.coins);

				button.OnClickUIItem += onSelect;
                // A discounted pack first shows coinsBeforeDiscount in the total slot; the
                // animation after slide-in then moves it towards the real total.
                if (coinPack.coinDiscountPercent != 0)
                {
                    string coinsBeforeDiscount = Tools.getNumericFormatString(coinPack.coinsBeforeDiscount);
                    if (coinPackButton.discountTotalCoinsTextObj != null)
                    {
                        coinPackButton.ShowDiscount(coinsBeforeDiscount, totalCoinString);
                    }
                    coinPackButton.setDisplay(normalInAppCoins, freeCoinsString, coinsBeforeDiscount, price);
                    shouldDisplayDiscountAnimation = true;
                }
                else 
                {
                    coinPackButton.setDisplay(normalInAppCoins, freeCoinsString, totalCoinString, price);
                }
            }

            // Stored after the loop, so a single discounted pack is enough to enable the banner.
            m_ShouldDisplayDiscount = shouldDisplayDiscountAnimation;
        }

        /// <summary>
        /// Recomputes every button's labels as Start does, without touching the selection, sprites
        /// or click handlers.
        /// </summary>
        private void updateCoinPackDisplays()
        {
            for (int i = 0; i < coinPacks.Count; i++)
            {
                tk2dUIItem button = coinPackButtons[i];
                HorizontalCoinPackButton coinPackButton = button.GetComponent<HorizontalCoinPackButton>();
                CoinPackData coinPack = coinPacks[i];
                string freeCoinsString = Tools.getNumericFormatString(coinPack.freeCoins);
                string normalInAppCoins = Tools.getNumericFormatString(coinPack.coins);
                string price = "$" + coinPack.dollars.ToString();
                string totalCoinString = Tools.getNumericFormatString(coinPack.totalCoins);

                if (UsePriceAmountFractionFormating)
                {
                    string[] splitDollars = coinPack.dollars.ToString().Split(new char[]{'.'});
                    price = "$"+splitDollars[0]+"<sup>"+splitDollars[1]+"</sup>";
                }

                if (coinPack.coinDiscountPercent != 0)
                {
                    string coinsBeforeDiscount = Tools.getNumericFormatString(coinPack.coinsBeforeDiscount);
                    if (coinPackButton.discountTotalCoinsTextObj != null)
                    {
                        coinPackButton.ShowDiscount(coinsBeforeDiscount, totalCoinString);
                    }
                    coinPackButton.setDisplay(normalInAppCoins, freeCoinsString, coinsBeforeDiscount, price);
                }
                else
                {

                    coinPackButton.setDisplay(normalInAppCoins, freeCoinsString, totalCoinString, price);
                }
            }
        }

        /// <summary>
        /// The order of displayProperties decides which matching sprite wins.
        /// </summary>
        private Sprite getSpriteForDisplayProperties(List<string> displayProperties)
        {
            foreach(string p in displayProperties)
            {
                if (displayOptions.ContainsKey(p))
                {
                    Texture2D backgroundTexture = displayOptions[p]; 
                    return Sprite.Create(displayOptions[p], new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), DisplayOptionsPivotPoint, 1f, 0, SpriteMeshType.FullRect);
                }
            }
            return null;
        }

        private void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
        {
            // List.Find returns null when no pack tag equals the ID, and that null is what gets
            // logged and forwarded.
            CoinPackData purchasedPack = coinPacks.Find(delegate (CoinPackData pack)
            {
                return pack.coinPackTag == purchasedItemID;
            });
            m_purchasedItemPosition = purchasedItemPosition;
            LogManager.sharedManager.Log(purchasedPack);
            onStorePurchase(purchasedPack, reciept);
        }

        private void onItemPurchased(IPurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
        {
            // The match needs exact equality with the item's Id, unlike the suffix matching used
            // for the default pack.
            CoinPackData purchasedPack = coinPacks.Find(delegate (CoinPackData pack)
            {
                return pack.coinPackTag == purchasedItem.Id;
            });
            m_purchasedItemPosition = purchasedItemPosition;
            LogManager.sharedManager.Log(purchasedPack);
            onStorePurchase(purchasedPack, reciept);
        }

        private void onSelect(tk2dUIItem sender)
        {
            // No per-button selected flag is set or cleared here; the selection is shown only by
            // moving the shared selector sprite.
            HorizontalCoinPackButton buttonSender = sender.GetComponent<HorizontalCoinPackButton>();
            setSelected(buttonSender);
            selectedPackID = buttonSender.coinPackID;
            m_SelectedPackPosition = sender.transform.position;

            // With oneClickPurchase set, this tap also starts the purchase of the pack just
            // selected.
            if(oneClickPurchase)
            {
                InitiatePurchase();
            }
        }

        private void onBuy(tk2dUIItem sender)
        {
            InitiatePurchase();
        }

        private void InitiatePurchase()
        {
            BillingManager.sharedManager().Buy(selectedPackID,
                                                (IPurchasableItem purchasedItem, string reciept) => 
                                                {
                                                    SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag), null);
                                                    // The fallback runs inside the callback, so a
                                                    // purchase made without any tap still reports the
                                                    // selected pack's button position.
                                                    if (m_SelectedPackPosition == Vector3.zero)
                                                    {
                                                        m_SelectedPackPosition = getDefaultPurchaseItemPosition();
                                                    }
                                                    onItemPurchased(purchasedItem, reciept, m_SelectedPackPosition);
                                                });
			
			Dictionary<string, string> eventProperties = new Dictionary<string, string>
			{
                { "packID", selectedPackID },
                { "source", "combinedStoreHorizontal" }
			};
            // Both analytics events carry the same pack ID and source properties.
            AnalyticsManager.sharedManager().reportEvent("Buy Pressed From Horizontal Offers Store", eventProperties);
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_BUY_PRESS", eventProperties);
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

        private void setSelected(HorizontalCoinPackButton button)
        {
            // The button supplies where the selector bar should sit; only the selector's position
            // changes.
            selector.transform.position = button.getPositionForSelectionBar();
        }

        private void onClose()
        {
            m_Screen.Close();
            onCoinStoreClosed();
        }

        /// <summary>
        /// Returns the position of the first bound button whose pack tag ends with selectedPackID,
        /// or zero if none matches. Packs past the end of the button array are skipped.
        /// </summary>
        private Vector3 getDefaultPurchaseItemPosition()
        {
            for (int i = 0; i < coinPacks.Count; i++)
            {
                if (i >= coinPackButtons.Length)
                {
                    continue;
                }

                tk2dUIItem button = coinPackButtons[i];
                HorizontalCoinPackButton coinPackButton = button.GetComponent<HorizontalCoinPackButton>();
                CoinPackData coinPack = coinPacks[i];
                if (coinPack.coinPackTag.EndsWith(selectedPackID))
                {
                    return button.transform.position;
                }
            }
            return Vector3.zero;
        }

        private void OnDestroy()
        {
            // Dropping the close callback on destroy releases the listener this tab was holding.
            onCoinStoreClosed = null;
        }

        public GameObject getCoinstoreScreenObject()
        {
            return this.gameObject;
        }
    }
}
