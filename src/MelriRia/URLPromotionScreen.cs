/*
 * Shows a URL promotion image. Its main button passes the promotion's URL to onPress and closes
 * the screen, while the close controls only close it. Awake wires the main button and reports one
 * analytics event. Construct stores the URL, sets the background, places and wires the close
 * controls, and reports a second event.
 */
using System;
using UnityEngine;
using MergeJSON;

namespace MelriRia
{
	public class URLPromotionScreen : MonoBehaviour, IPromotionScreen
	{
		public GameObject closeButtonObject;
		public GameObject closeColliderObject;
		public GameObject backgroundObject;
		public tk2dUIItem button;
		public Action<string> onPress;
		
		private Screen myScreen;
		private string url;

		void Awake()
		{
			button.OnClick += Button_OnClick;
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("URL_PROMOTION_OPENED_EVENT_CLICKED");
			myScreen = GetComponent<Screen>();
		}

		/// <summary>
		/// onPress must be assigned and Construct must have run, or url is still null when it is
		/// passed on.
		/// </summary>
		private void Button_OnClick()
		{
			onPress(url);
			this.Close();
		}
		
		public void Construct (Texture2D backgroundImage, IPromotionData promotionData, string placement, Player player = null)
		{
			// promotionData must be a URLPromotionData: the as cast gives null for any other type,
			// and reading URL then throws.
			var imageData = promotionData as URLPromotionData;
			url = imageData.URL;
		
			SpriteRenderer backgroundSpriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
				
			backgroundSpriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f,0.5f));
		
			// Half the texture's pixel size is added to the sprite's local position, then 40 is
			// taken off x and y, and the button is placed at z -5.
			Vector3 backgroundOrigin = backgroundSpriteRenderer.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);

			closeButtonObject.transform.localPosition = new Vector3 (backgroundOrigin.x - 40, backgroundOrigin.y - 40, -5);

			tk2dUIItem closeButton = closeButtonObject.GetComponent<tk2dUIItem>();
			closeButton.OnClick += () => {
				this.Close();
			};

			tk2dUIItem closeCollider = closeColliderObject.GetComponent<tk2dUIItem>();
			closeCollider.OnClick += () => {
				this.Close();
			};

		
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("URL_PROMOTION_OPENED_EVENT_TAG");
		}
		
		public void Close(){
			myScreen.Close();
		}

	}
}
