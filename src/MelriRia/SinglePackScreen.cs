/*
 * Shows a promotion for a single coin pack. Construct reads SinglePackDealData and can start a
 * countdown timer and show how many packs are left. It also builds the background sprite, places
 * the close button near the image's top-right corner, fits the buy button to a strip along the
 * bottom, fills the coin and price text and reports a shown event. The close button, a separate
 * close collider and the device back button all call Close. A purchase made through BillingManager
 * closes the screen and then passes the pack, receipt and sale id to onPurchase.
 */
namespace MelriRia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [RequireComponent(typeof(Screen))]
    public class SinglePackScreen : MonoBehaviour , IPromotionScreen, IBackButtonListener
    {
        private Screen myScreen;

        public GameObject backgroundObject;
        public tk2dUIItem button;
        public GameObject closeButtonObject;
        public GameObject closeColliderObject;
        public TMPro.TextMeshPro timeLeftForPackText;
        public TMPro.TextMeshPro numberOfPacksLeftText;
        public TMPro.TextMeshPro coinsNumberText;
        public TMPro.TextMeshPro coinsPriceText;

        /// <summary>
        /// Receives the pack, the receipt and the sale id, in that order; it must be set before a
        /// purchase completes.
        /// </summary>
        public Action<CoinPackData, string, string> onPurchase;

        /// <summary>
        /// Created only when the deal asks to show its time left.
        /// </summary>
        private Timer endDateTimer;

        public void onBackButtonPress() {
            this.Close();
        }

        private CoinPackData coinPack;
        private string saleId;
        private double timeLeftForPack;
        private int numberOfPacksLeft;

        private bool displayEndDate;
        private bool displayNumberOfPacksLeft;
        private bool displayCoinNumberText = true;

        private void Start()
        {
            this.myScreen = GetComponent<Screen>();
            this.button.OnClick += this.OnBuy;
        }
        public struct TimeFormat
        {
            public int hours, minutes, seconds;
        }

        public TimeFormat getTimeLeft(float timeLeftInSeconds)
        {
            TimeFormat timeFormat = new TimeFormat();

            // Fractions are dropped first, e.g. 3725.9 s becomes 3725: 1 hour, 125 % 60 = 5
            // seconds after 125 / 60 = 2 minutes. Hours are not capped at 24, so 90000 s gives 25
            // hours.
            timeFormat.hours   = (int)timeLeftInSeconds / 3600;
            timeFormat.minutes = (int) ((int)timeLeftInSeconds % 3600) / 60;
            timeFormat.seconds = (int) ((int)timeLeftInSeconds % 3600) % 60;

            return timeFormat;
        }

        private void updateTime(Timer timer)
        {
            float timeLeftInSeconds = timer.leftTime;
            // Negative time left is clamped so the text reads 00:00:00.
            if (timeLeftInSeconds < 0){
                timeLeftInSeconds = 0;
            }
            TimeFormat timeLeftFormat = getTimeLeft(timeLeftInSeconds);
            // "D2" pads each part to two digits, e.g. 1, 2, 5 becomes "01:02:05".
            string timeLeft = timeLeftFormat.hours.ToString("D2") +":"+ timeLeftFormat.minutes.ToString("D2") +":"+ timeLeftFormat.seconds.ToString("D2");
            this.timeLeftForPackText.text = timeLeft;
        }

        private void endPackDateTimeReached(Timer timer)
        {
            // Only the countdown text is hidden; the buy button stays active.
            this.timeLeftForPackText.gameObject.SetActive(false);
        }

        public void Construct(
            Texture2D backgroundImage, 
            IPromotionData promotionData,
            string placement,
            Player player = null)
        {
            SinglePackDealData singlePackDealData = promotionData as SinglePackDealData;
            coinPack = singlePackDealData.coinPack;
            saleId = singlePackDealData.saleId;
            displayCoinNumberText = singlePackDealData.DisplayCoinsNumber;
            timeLeftForPack = singlePackDealData.TimeLeftForPack;
            if (timeLeftForPack < 0f){
                timeLeftForPack = 0f;
            }
            numberOfPacksLeft = singlePackDealData.NumberOfPacksLeft;
            displayEndDate = singlePackDealData.DisplayTimeLeftForPack;
            displayNumberOfPacksLeft = singlePackDealData.DisplayNumberOfPacksLeft;


            if (displayEndDate)
            {
                this.timeLeftForPackText.gameObject.SetActive(true);
                endDateTimer = Timer.Create(this, null);
                endDateTimer.StartTimer((float)timeLeftForPack);
                // Fills the text at once instead of leaving it blank until the first tick.
                updateTime(endDateTimer);
                endDateTimer.OnSecondUpdate = this.updateTime;
                // The lambda ignores its argument and passes the stored timer.
                endDateTimer.OnFinish = (Timer t) =>  { this.endPackDateTimeReached(endDateTimer); };
            }
            if (displayNumberOfPacksLeft){
                this.numberOfPacksLeftText.text = numberOfPacksLeft.ToString();
                this.numberOfPacksLeftText.gameObject.SetActive(true);
            }


            SpriteRenderer background = backgroundObject.GetComponent<SpriteRenderer>();
            background.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(.5f, .5f));
            // Half the image size is added to the background's local position to reach its
            // top-right corner; the close button sits 40 units in from both edges at z -5. For a
            // 400x300 image at the origin that is (200,150), so the button goes at (160,110).
            Vector3 position = background.transform.localPosition + new Vector3(backgroundImage.width/2, backgroundImage.height/2);
            closeButtonObject.transform.localPosition = new Vector3(position.x - 40, position.y - 40, -5);
            tk2dUIItem closeButton = closeButtonObject.GetComponent<tk2dUIItem>();
            closeButton.OnClick += () => {
                Close();
            };
            if (singlePackDealData.showCloseButton == false) {
                closeButtonObject.SetActive(false);
            }
            // The collider closes the screen whatever showCloseButton says.
            tk2dUIItem closeCollider = closeColliderObject.GetComponent<tk2dUIItem>();
            closeCollider.OnClick += () => {
                 Close();
            };

            // Starts at the bottom edge and moves up half of one sixth of the height, centring the
            // buy button in the bottom sixth. With height 300: -150 + 300/6*0.5 = -125. The
            // collider below spans the full width and that sixth.
            Vector3 buyButtonOffset = background.transform.position - new Vector3(0, backgroundImage.height*(0.5f));
            Vector3 buyButtonTextOffset = buyButtonOffset + new Vector3(0, backgroundImage.height/6*(0.5f));

            this.button.gameObject.transform.position = buyButtonTextOffset;
            this.button.gameObject.GetComponent<BoxCollider>().size = new Vector3(backgroundImage.width, backgroundImage.height/6, 0.01f);

            // Three cases: text present and shown gets filled; display off hides both texts; text
            // missing with display on changes nothing.
            if (this.coinsNumberText != null && this.displayCoinNumberText)
            {
                this.coinsNumberText.text = Tools.getNumericFormatString(this.coinPack.coins);
                this.coinsPriceText.text = Tools.getPriceString(this.coinPack.dollars);
            }
            else if(!this.displayCoinNumberText)
            {
                if (this.coinsNumberText != null)
                {
                    this.coinsNumberText.gameObject.SetActive(false);
                }
                if (this.coinsPriceText != null)
                {
                    this.coinsPriceText.gameObject.SetActive(false);
                }
            }



            // The placement is sent only with the shown event; the clicked event carries just the
            // sale id.
            Dictionary<string, string> paramsDict = new Dictionary<string, string>(){{"salid",saleId},{"placement", placement}};
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("SINGLEPACK_PROMOTION_SHOWN", paramsDict);
        }

        private void OnBuy()
        {
            Dictionary<string, string> paramsDict = new Dictionary<string, string>(){{"salid",saleId}};
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("SINGLEPACK_PROMOTION_CLICKED", paramsDict);
            BillingManager.sharedManager().Buy(this.coinPack.coinPackTag, (IPurchasableItem purchasedItem, string reciept) =>
                {
                    // The screen closes before onPurchase runs.
                    this.Close();
                    onPurchase(coinPack, reciept, saleId);
                }
            );
        }

        public void Close()
        {
            this.myScreen.Close();
        }
    }
}
