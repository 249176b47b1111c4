/*
 * Shows an information promotion image that closes on any of its buttons, with no other action.
 * Awake wires the main button and reports one analytics event. Construct sets the background,
 * places and wires the close controls, and reports a second event, so each opening reports both
 * events.
 */
using UnityEngine;
using MergeJSON;

namespace MelriRia
{
	public class InformationPromotionScreen : MonoBehaviour, IPromotionScreen
	{
		public GameObject closeButtonObject;
		public GameObject closeColliderObject;
		public GameObject backgroundObject;
		public tk2dUIItem button;
		
		private Screen myScreen;
		private string url;

		void Awake()
		{
			button.OnClick += Button_OnClick;
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("INFORMATION_PROMOTION_OPENED_EVENT_CLICKED");
			myScreen = GetComponent<Screen>();
		}

		private void Button_OnClick()
		{
			this.Close();
		}
		
		public void Construct (Texture2D backgroundImage, IPromotionData promotionData, string placement, Player player = null)
		{		
			SpriteRenderer backgroundSpriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
				
			backgroundSpriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f,0.5f));
		
			// Half the texture's pixel size is added to the sprite's local position, then 40 is
			// taken off x and y, and the button is placed at z -5.
			Vector3 backgroundOrigin = backgroundSpriteRenderer.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);

			closeButtonObject.transform.localPosition = new Vector3 (backgroundOrigin.x - 40, backgroundOrigin.y - 40, -5);

			tk2dUIItem closeButton = closeButtonObject.GetComponent<tk2dUIItem>();
			// Each Construct call adds one more handler to each close control.
			closeButton.OnClick += () => {
				this.Close();
			};

			tk2dUIItem closeCollider = closeColliderObject.GetComponent<tk2dUIItem>();
			closeCollider.OnClick += () => {
				this.Close();
			};

		
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("INFORMATION_PROMOTION_OPENED_EVENT_TAG");
		}
		
		public void Close(){
			myScreen.Close();
		}

	}
}
