/*
 * Shows a MelriRia interstitial image with open and close buttons. loadInterstitial sets the
 * sprite and stores the data and player. Start wires the buttons. Pressing the ad reports the
 * click with placement and target app id, opens the ad URL, then closes.
 */
using UnityEngine;
using MelriRia;
using System;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	
	public class InterstitialScreen : MonoBehaviour
	{
		public tk2dUIItem closeButton;
		public tk2dUIItem openAdButton;
		
		public Action OnClose;
		private Screen screen;
		public GameObject backgroundSprite;

		private InterstitialData interstitialData;
		private IPlayer player;

		public InterstitialScreen()
		{
		}
		
		void Start()
		{
			screen = GetComponent<Screen>();
			openAdButton.OnClick += onAdPressed;
			closeButton.OnClick += onClose;
		}

		public void loadInterstitial(Texture2D texture, InterstitialData interstitialData, IPlayer player)
		{
			SpriteRenderer spriteRenderer = (backgroundSprite.GetComponent<SpriteRenderer>() as SpriteRenderer);
			spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1);
			this.interstitialData = interstitialData;
			this.player = player;
		}

		private void onAdPressed()
		{
			InterstitialManager.sharedManager().reportInterstitialClicked (player, interstitialData.placement,
			                                                              InterstitialManager.InterstitialSource.MELRIRIA,
			                                                              interstitialData.to_app_id);

			Application.OpenURL (interstitialData.AdURL);
			onClose();
		}

		private void onClose()
		{
			// Closes the Screen component before notifying OnClose.
			screen.Close();
			if(OnClose != null) {
				OnClose();
			}
		}
	}
}
