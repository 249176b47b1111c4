/*
 * Shows a loaded SpecialGift. Awake caches the renderers, the text components and the sibling
 * Screen, and it wires the close button. Show builds sprites from the gift's two textures, fills
 * in the message and coin amount, and keeps the close callback that the button passes to
 * Screen.Close.
 */
using UnityEngine;
namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class SpecialGiftScreen : MonoBehaviour
	{
		public GameObject background;
		private SpriteRenderer renderer;
		
		public GameObject coinGraphicsObject;
		
		private SpriteRenderer coinGraphicsRenderer;
		
		public GameObject closeButton;
		
		private System.Action onClose;
		
		private Screen screen;
		
		public GameObject messageTextObject;
		
		private ITextComponent messageText;
		
		public GameObject giftAmountTextObject;
		
		private ITextComponent giftAmountText;
		
		/// <summary>
		/// The serialized objects must carry these components; the lookups run once here.
		/// </summary>
		private void Awake ()
		{
			tk2dUIItem closeButtonComponnt = closeButton.GetComponent<tk2dUIItem> ();
			closeButtonComponnt.OnClick += HandleOnClick;
			renderer = background.GetComponent<SpriteRenderer> ();
			
			coinGraphicsRenderer = coinGraphicsObject.GetComponent<SpriteRenderer> ();
			
			screen = GetComponent<Screen> ();
			
			messageText = (ITextComponent)messageTextObject.GetComponent (typeof(ITextComponent));
			
			giftAmountText = (ITextComponent)giftAmountTextObject.GetComponent (typeof(ITextComponent));
		}
		
		void HandleOnClick ()
		{
			screen.Close(
				delegate {
				
					if(onClose != null)
					{
						onClose();
					}
				
			});
		}
		
		/// <summary>
		/// Both textures must be non-null, because their width and height are read. Sprites use the
		/// whole texture, a centred pivot and 1 pixel per unit.
		/// </summary>
		public void Show (SpecialGift specialGift, System.Action onClose)
		{
			this.onClose = onClose;
			Texture2D texture = specialGift.singlePackTexture;
			renderer.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (.5f, .5f), 1f);
			
			Texture2D coinGraphic = specialGift.coinGraphicsTexture;
			coinGraphicsRenderer.sprite = Sprite.Create (coinGraphic, new Rect (0, 0, coinGraphic.width, coinGraphic.height), new Vector2 (.5f, .5f), 1f);
			
			messageText.text = specialGift.Message;
			
			// Only Coins is shown; premium coins and levels are not displayed.
			giftAmountText.text = Tools.getNumericFormatString(specialGift.Coins);
		}
	}
}
