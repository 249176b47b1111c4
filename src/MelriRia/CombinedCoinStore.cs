/*
 * Hosts two coin-store tabs, a horizontal pack list and a one-click offers panel, inside one
 * Screen, and presents them to callers as a single ICoinStoreScreen. Create instantiates the
 * prefab and runs Construct, which wires each tab's purchase callback and tab-click animation,
 * plus the tab and close buttons. Create then opens the tab chosen by currency type. ChangeState
 * shows one tab, hides the other and records it as currentStore, which PurchasedItemPosition
 * reads. Purchases from either tab pass straight to onStorePurchase, and closing by button or back
 * key goes through Screen.Close, whose callback calls onCoinStoreClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class CombinedCoinStore : MonoBehaviour, ICoinStoreScreen, IBackButtonListener
    {
        /// <summary>
        /// UNSET is the enum's default value, so a fresh store is in no tab until Create picks one.
        /// </summary>
        private enum TABState
        {
            UNSET,
            ONECLICK,
            HORIZONTAL
        }

        public GameObject HorizontalOffers;
        public GameObject OneClickOffers;

        private string resourceRequestTag;

        private TABState currentState;

        public GameObject oneClickStoreTabButton;
        public GameObject horizontalStoreTabButton;
        public GameObject closeButton;

        /// <summary>
        /// Holds the tab currently shown; PurchasedItemPosition reads through it, so it is only
        /// usable after the first ChangeState.
        /// </summary>
        private ICoinStoreScreen currentStore;
        private Screen myScreen;

        /// <summary>
        /// Holds each tab's switch animation. The one-click action stays null when displayOptions
        /// lacks a premium background.
        /// </summary>
        private Action onTabClickHorizontal;
        private Action onTabClickOneClick;

        /// <summary>
        /// The back button takes the same path as the close button.
        /// </summary>
        public void onBackButtonPress()
        {
            CloseButtonItem_OnClick();
        }

        public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
        public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

        /// <summary>
        /// Coins open on the horizontal tab and any other currency type on the one-click tab.
        /// </summary>
        public static CombinedCoinStore Create(string resourceRequestTag, Dictionary<string, Texture2D> displayOptions,
                                                StoreCurrencyType currencyType)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("CombinedStore", resourceRequestTag);
            GameObject instance = (GameObject)Instantiate(prefab);

            CombinedCoinStore combinedCoinStore = instance.GetComponent<CombinedCoinStore>();
            combinedCoinStore.resourceRequestTag = resourceRequestTag;
            // Construct runs before ChangeState, so the tab-click actions already exist. The first
            // ChangeState still skips them because the state is UNSET.
            combinedCoinStore.Construct(displayOptions);

            if (currencyType == StoreCurrencyType.COINS)
            {
                combinedCoinStore.ChangeState(TABState.HORIZONTAL);
            }
            else
            {
                combinedCoinStore.ChangeState(TABState.ONECLICK);
            }

            return combinedCoinStore;
        }

        /// <summary>
        /// Called by the prefab factory to configure the newly instantiated prefab properly.
        /// </summary>
        private void Construct(Dictionary<string, Texture2D> displayOptions)
        {
            CombinedCoinStoreHorizontal coinStoreHorizontal = HorizontalOffers.GetComponent<CombinedCoinStoreHorizontal>();

            // Both keys are required, since the dictionary indexer throws KeyNotFoundException if
            // either is missing.
            Texture2D backgroundTexture = displayOptions["backgroundImage"]; 
            Texture2D selectorTexture =  displayOptions["selector"];

            myScreen = GetComponent<Screen>();
            coinStoreHorizontal.Construct(resourceRequestTag, backgroundTexture, selectorTexture, displayOptions, myScreen);
            coinStoreHorizontal.onStorePurchase = HorizontalOffersStorePurchase;
            this.onTabClickHorizontal = coinStoreHorizontal.onTabClick;

            // Without a premium background, the one-click tab is left unconfigured and gets no
            // purchase callback or tab animation.
            if (displayOptions.ContainsKey("premiumbackgroundImage"))
            {
                Texture2D premiumBackgroundTextre = displayOptions["premiumbackgroundImage"];
                CombinedStoreOneClick oneClickStore = OneClickOffers.GetComponent<CombinedStoreOneClick>();
                oneClickStore.Construct(resourceRequestTag, premiumBackgroundTextre, displayOptions, myScreen);
                oneClickStore.onStorePurchase = OnClickOffersStorePurchase;
                this.onTabClickOneClick = oneClickStore.onTabClick;
            }

            // Tab buttons are optional; when one is absent, no click handler is attached for that
            // tab.
            if (oneClickStoreTabButton != null)
            {
                tk2dUIItem oneClickTab_Button = oneClickStoreTabButton.GetComponent<tk2dUIItem>();
                oneClickTab_Button.OnClick += OneClickTabUIItem_OnClick;
            }

            if (horizontalStoreTabButton != null)
            {
                tk2dUIItem horizontalOffersStoreTab_Button = horizontalStoreTabButton.GetComponent<tk2dUIItem>();
                horizontalOffersStoreTab_Button.OnClick += HorizontalOfferStoreUIItem_OnClick;
            }

            tk2dUIItem close_Button = closeButton.GetComponent<tk2dUIItem>();
            close_Button.OnClick += CloseButtonItem_OnClick;
        }


        private void CloseButtonItem_OnClick()
        {
            // onCoinStoreClosed runs through the callback given to Close rather than straight
            // after the tap, so its timing is set by Screen.
            myScreen.Close(() =>
            {
                onCoinStoreClosed();
            });
        }

        private void ChangeState(TABState newState)
        {
            // Animation plays only on a switch made after the first tab is set. Create moving
            // UNSET to HORIZONTAL shows the tab without animating, while a later tap to ONECLICK
            // animates it.
            bool shouldPerformTabClickAnimation = currentState != TABState.UNSET;

            // Reselecting the active tab does nothing, so tapping it again neither reactivates nor
            // reanimates it.
            if (newState != currentState)
            {
                if (newState == TABState.HORIZONTAL)
                {
                    HorizontalOffers.SetActive(true);
                    OneClickOffers.SetActive(false);
                    // currentStore is the tab's ICoinStoreScreen component, found through the
                    // non-generic GetComponent using the interface type.
                    currentStore = (ICoinStoreScreen)HorizontalOffers.GetComponent(typeof(ICoinStoreScreen));
                    if (shouldPerformTabClickAnimation && this.onTabClickHorizontal != null)
                    {
                        this.onTabClickHorizontal();
                    }
                }
                else if (newState == TABState.ONECLICK)
                {
                    OneClickOffers.SetActive(true);
                    HorizontalOffers.SetActive(false);
                    currentStore = (ICoinStoreScreen)OneClickOffers.GetComponent(typeof(ICoinStoreScreen));
                    if (shouldPerformTabClickAnimation && this.onTabClickOneClick != null)
                    {
                        this.onTabClickOneClick();
                    }
                }
                currentState = newState;
            }
        }

        private void HorizontalOfferStoreUIItem_OnClick()
        {
            ChangeState(TABState.HORIZONTAL);
        }

        private void OneClickTabUIItem_OnClick()
        {
            ChangeState(TABState.ONECLICK);
        }

        /// <summary>
        /// Both tab handlers forward the pack and receipt unchanged to the combined store's
        /// listener.
        /// </summary>
        private void HorizontalOffersStorePurchase(CoinPackData packData, string reciept)
        {
            onStorePurchase(packData, reciept);
        }

        private void OnClickOffersStorePurchase(CoinPackData packData, string reciept)
        {
            onStorePurchase(packData, reciept);
        }


        /// <summary>
        /// Reports the combined store type, even though purchases come from one of its tabs.
        /// </summary>
        public CoinStoreType type
        {
            get { return CoinStoreType.COMBINED_STORE; }
        }

        public Vector3 PurchasedItemPosition
        {
            get { return currentStore.PurchasedItemPosition; }
        }


        public GameObject getCoinstoreScreenObject()
        {
            return this.gameObject;
        }   
    }
}
