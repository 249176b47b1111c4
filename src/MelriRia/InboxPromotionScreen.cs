/*
 * Shows an inbox promotion image with close controls and an inbox button, reporting opened and
 * clicked analytics events tagged with the promo id. Awake must run before Construct and before
 * any click, as it caches the Screen used by every close path. Construct sets the background,
 * places the close button and wires both close controls. The inbox button closes the screen and,
 * when onInboxClicked is set, passes that callback to the close.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class InboxPromotionScreen : MonoBehaviour, IPromotionScreen
    {
        public GameObject closeButtonObject;
        public GameObject closeColliderObject;
        public GameObject backgroundObject;
        public tk2dUIItem inBoxButton;

        private Screen myScreen;
        private string url;

        private string m_PromoId;

        public  Action onInboxClicked;

        private void Awake()
        {
            myScreen = GetComponent<Screen>();
            inBoxButton.OnClick += onInboxButton;
        }

        private void Button_OnClick()
        {
            this.Close();
        }

        public void Construct(Texture2D backgroundImage, IPromotionData promotionData, string placement, Player player = null)
        {
            // A direct cast: anything other than an InboxPromotionData throws here.
            var inboxPromotionData = (InboxPromotionData)promotionData;

            m_PromoId = inboxPromotionData.m_PromoId;

            SpriteRenderer backgroundSpriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();

            backgroundSpriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f));

            // Example: an 800 by 600 texture with the sprite at local (0, 0) gives (400, 300), so
            // the close button goes to (360, 260, -5). The halves use integer division, so a width
            // of 801 also gives 400.
            Vector3 backgroundOrigin = backgroundSpriteRenderer.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);

            closeButtonObject.transform.localPosition = new Vector3(backgroundOrigin.x - 40, backgroundOrigin.y - 40, -5);

            tk2dUIItem closeButton = closeButtonObject.GetComponent<tk2dUIItem>();
            // Each Construct call adds another handler to both close controls.
            closeButton.OnClick += () =>
            {
                this.Close();
            };

            tk2dUIItem closeCollider = closeColliderObject.GetComponent<tk2dUIItem>();
            closeCollider.OnClick += () =>
            {
                this.Close();
            };


            var param = new System.Collections.Generic.Dictionary<string, string>() { { "promoid", m_PromoId } };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("INBOX_PROMOTION_OPENED", param);
        }

        public void Close()
        {
            myScreen.Close();
        }

        private void onInboxButton()
        {
            var param = new System.Collections.Generic.Dictionary<string, string>() { { "promoid", m_PromoId } };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("INBOX_PROMOTION_CLICKED", param);
            
            // onInboxClicked is handed to myScreen.Close rather than called here.
            if (onInboxClicked != null)
            {
                myScreen.Close(onInboxClicked);
            }
            else
            {
                this.Close();
            }      
        }
    }
}
