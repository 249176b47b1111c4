/*
 * A coin-pack offer panel that sits mostly off the right screen edge, with a tab showing, and
 * slides out on tap. Construct takes the background texture and SlidingOfferDealData, wires the
 * slider and offer buttons, and measures how far to slide. The offer button reports a click and
 * starts a purchase through BillingManager, handing the result to onPurchase. While the panel is
 * out, a screen button on this object takes taps and slides it back, which also asks AdManager for
 * the closed-slider promotion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class SlidingOffer : MonoBehaviour, IPromotionScreen {
	
		#region Public Variables
		public GameObject sliderButton;
		public GameObject OfferButton;
		public GameObject sliderGraphics;
		
		public Action<CoinPackData, string,string> onPurchase;
		#endregion

		#region Private

		[SerializeField]
		private float sizeOfTabPixels = 50;
		[SerializeField]
		private float slideOutOffset = -60;
		[SerializeField]
		private bool isActive = true;

        private string saleId = "N/A";
        private ISlidingOfferVisualController visualController;

		#endregion

		private SpriteRenderer sliderGraphicsRender;

		private float xPositionMovement;

		private bool isSliderOut;

		#region Current State

		private CoinPackData currentCoinPack;	
		BoxCollider boxCollider;
		Screen myScreen;
		tk2dUIItem screenButton;
		Vector3 startingPosition;
		IPlayer player;

		#endregion
		
		void Awake() {
			

			// Starting position of the slider
			Vector3 rightAnchor = Camera.main.ViewportToWorldPoint(new Vector3(1,0.5f,0));
			rightAnchor = new Vector3(rightAnchor.x, transform.position.y , transform.position.z);
			rightAnchor = rightAnchor + new Vector3(-sizeOfTabPixels,0,0);

			sliderGraphics.transform.position = rightAnchor;
			// The starting position will be saved for sliding in and out
			startingPosition = sliderGraphics.transform.localPosition;
			boxCollider = GetComponent<BoxCollider>();
			screenButton = GetComponent<tk2dUIItem>();
            visualController = GetComponent<ISlidingOfferVisualController>();

            screenButton.OnClick += HandleOnScreenButtonClick;
		}

        void HandleOnScreenButtonClick()
        {
            SlideIn();
        }
		
		private void Construct(CoinPackData coinPack) {
			
			currentCoinPack = coinPack;
			
			if(sliderButton != null ) {
				tk2dUIItem sliderTouch = sliderButton.GetComponent<tk2dUIItem>();
				sliderTouch.OnClick += HandleOnSliderClick;
			}	
			
			if(OfferButton != null) {
				tk2dUIItem sliderTouch = OfferButton.GetComponent<tk2dUIItem>();
				sliderTouch.OnClick += HandleOnOfferClick;
			}
			
			// Set the offset of the sliding
			if(sliderGraphics != null) {
				sliderGraphicsRender = sliderGraphics.GetComponent<SpriteRenderer>();
				// The slide distance is the sprite width plus slideOutOffset: with a 300-unit wide
				// sprite and the default -60, the panel moves 240 units left.
				xPositionMovement = sliderGraphicsRender.bounds.size.x + slideOutOffset;
			}

		}
		
		public void Construct(Texture2D backgroundImage, IPromotionData promotionData,string placement, Player player = null){
            
            // promotionData must be a SlidingOfferDealData. The sprite is set before the private
            // Construct so its bounds give the slide distance.
            SlidingOfferDealData data     = promotionData as SlidingOfferDealData;

            saleId = data.saleId;
            
            SpriteRenderer render = sliderGraphics.GetComponent<SpriteRenderer>();

            // The pivot is at the left middle, so the graphic extends right from its anchor and
            // stays mostly off screen.
            render.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0, 0.5f), 1);
        
			Construct(data.coinPack);
			this.player = player;

            if(visualController != null)
            {
                visualController.Construct(promotionData.visualIndicationTags);
            }
		}

        public void Close()
        {
            Destroy(gameObject);
        }

		public void Disable() {
			if(sliderGraphicsRender != null) {
				sliderGraphicsRender.color = Color.gray;
			}
			isActive = false;
		}
		
		public void Enable() {
			isActive = true;
			if(sliderGraphicsRender != null) {
				sliderGraphicsRender.color = Color.white;
			}
		}
		
		// Handle what happens with slider button anс offer button are pressed
		void HandleOnOfferClick(){
			
			// Buying needs the panel to be active and slid out, and needs an onPurchase listener;
			// otherwise the tap does nothing.
			if(isActive == false) return;
			if(isSliderOut == false) return;
			if(this.onPurchase != null) {

                Dictionary<string, string> parameters = new Dictionary<string, string>{ { "salid" ,saleId} };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("SINGLEPACK_SLIDER_CLICKED" ,parameters  );

				BillingManager.sharedManager().Buy(currentCoinPack.coinPackTag, (purchasedItem, reciept) =>{
					onPurchase(currentCoinPack, reciept , saleId );
					
				});
			}
		}
		
		void HandleOnSliderClick(){
			if(isActive == false) return;
			if(isSliderOut == true) {
				SlideIn();
			} else {
				SlideOut();
			}
		}
		
		
		// Generic method for sliding ourself
		void Slide(Vector3 position, GoEaseType easeType) {
			// Earlier tweens on the graphic are killed first, so reversing mid-slide leaves a
			// single tween running; each slide lasts 0.8 seconds.
			Go.killAllTweensWithTarget(sliderGraphics);
			GoTween slideTween = sliderGraphics.transform.localPositionTo(0.8f, position);
			slideTween.easeType = easeType;
			Go.addTween(slideTween);
		}
		
		// Slide the Offer out
		void SlideOut() {
			
			if(isSliderOut == false) {
				// The collider is enabled only while the panel is out, so the screen button
				// answers taps only then.
				boxCollider.enabled = true;
				isSliderOut = true;
				Vector3 localPosition = startingPosition+ new Vector3(-xPositionMovement,0);
				Slide(localPosition, GoEaseType.SineOut);

                Dictionary<string, string> parameters = new Dictionary<string, string> { { "salid", saleId } };
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("SINGLEPACK_SLIDER_OPENED", parameters);
			}
		}
		
		// Slide the Offer in
		void SlideIn() {
			
			if(isSliderOut == true) {
				boxCollider.enabled = false;
				isSliderOut = false;
				Slide(startingPosition, GoEaseType.SineIn);
				
				AdManager.instance.showPromotion(AdManager.CLOSED_SLIDER_PLACEMENT);
			}
		}
		
	}
}
