/*
 * Collects an email address for a promotion prize, checks its format locally, posts it to the
 * server and acts on the reply. Construct must run before a submission, since it stores the coin
 * amounts and the player used in the request. Start wires the submit button, the close button and
 * the slide-in callback. OnSubmit validates the address and sets the submitted flag; onSubmit
 * sends the request and, depending on the flags in the JSON reply, reports the prize through
 * onSubmittedEmail, shows an alert, or lets the user retry. Update keeps the graphics layer pinned
 * once the slide-in has finished.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class EmailPromotionScreen : MonoBehaviour, IPromotionScreen
	{
		/// <summary>
		/// Passed as the last argument of every alert this screen raises.
		/// </summary>
		public string resourceTag = "EmailPromotionScreen";
		
		private Screen screen;

		private Vector3 startLocation;



		public GameObject backgroundObject;

		public tk2dUIItem submitButton;

		public tk2dUIItem closeButton;

		public tk2dUITextInput textinputEmail;

		public GameObject emailInsturctions;

		public GameObject emailMessage;

		public GameObject graphicsLayer;

		/// <summary>
		/// Receives the coin and premium coin amounts stored by Construct, and is called only after
		/// the server grants the prize.
		/// </summary>
		public Action<long, long> onSubmittedEmail;

		private long coinPrize;
		private long premiumCoinPrize;
		private string saleId;
		/// <summary>
		/// Stays false until the slide-in ends, so Update does not pin the graphics layer during
		/// the animation.
		/// </summary>
		private bool MoveWindow;
		private bool submitted;

		private IPlayer player;

		void Start()
		{
			screen = GetComponent<Screen>();
			screen.onFinishSlideIn += onFinishSlideInSetLocation;
			submitButton.OnClick += OnSubmit;
			closeButton.OnClick += Close;
		}
		
		/// <summary>
		/// Records the layer's position at the end of the slide-in; from then on, Update restores
		/// that position every frame.
		/// </summary>
		void onFinishSlideInSetLocation ()
		{
			MoveWindow = true;
			startLocation = graphicsLayer.transform.position;
		}
		
		/// <summary>
		/// promotionData must be an EmailPromotionData: the as cast yields null for any other type,
		/// and the next line then throws.
		/// </summary>
		public void Construct (Texture2D backgroundImage, IPromotionData promotionData, string placement, Player player = null)
		{
			EmailPromotionData emailPromotionData = (promotionData as EmailPromotionData);
			
			coinPrize = emailPromotionData.coins;
			premiumCoinPrize = emailPromotionData.Premiumcoins;
			saleId = emailPromotionData.saleId;
			
			this.player = player;
							
			SpriteRenderer backgroundSpriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
				
			backgroundSpriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f,0.5f));
		}

    	void OnSubmit()
    	{
    		// The flag blocks repeat submissions while a request is pending or after success; only
    		// a network failure or a rejected address clears it.
    		if (!submitted) 
    		{ 

	    		if(
	    			string.Empty.Equals(textinputEmail.Text) || 
	    			!Regex.Match(
			             textinputEmail.Text, 
			             @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$", 
			             RegexOptions.IgnoreCase).Success
	    		)
	    		{
	    			emailMessage.SetActive(true);
	    			textinputEmail.Text = string.Empty;
					return;
	    		}
    			submitted = true;
    			onSubmit(textinputEmail.Text);
    		} else {
    			LogManager.sharedManager.LogWarnning("User tried to send contact form more than once, ignoring. ");
    		}
    	}

		void onSubmit (string Email)
		{
			LoadingManager.sharedManager ().startLoading (20f, "sending...", null);
			Dictionary<string, string> fields;

			fields = new Dictionary<string, string> {
				{ "email", Email }
			};

			var request = Reporter.getStandardServerRequestWithParameters (player, fields);

			// Each flag read from the reply defaults to false when its key is absent. The checks
			// run in order, so giveUserPrize wins over emailAlreadyExists, which wins over
			// invalidEmail.
			request.sendRequest("send_form_email_promotion.php", (www) => {

				var decoded = new JSONObject(www.text);
				var successObject = decoded.GetField("giveUserPrize");
				bool success = false;
				var lastObject = decoded.GetField("emailAlreadyExists");
				bool wasLastSuccess = false;
				var invalidEmailObject = decoded.GetField("invalidEmail");
				bool wasinvalidEmail = false;

				if(successObject != null)
				{
					success = successObject.b;
				}

				if(lastObject != null)
				{
					wasLastSuccess = lastObject.b;
				}

				if(invalidEmailObject != null)
				{
					wasinvalidEmail = invalidEmailObject.b;
				}

				// Logged for every reply that reaches this callback, before any of its flags are
				// read.
				LogManager.sharedManager.Log ("Successfully sent email promotion form. ");
				LoadingManager.sharedManager ().stopLoading ();

				if (success) {
					// When no listener is set, player prefs are not synced and no prize is
					// reported, but the screen still closes.
					if (onSubmittedEmail != null) {
						AppEnvironment.instance.syncPlayerPrefs ();
						onSubmittedEmail (coinPrize,premiumCoinPrize);
					}
					screen.Close ();
				} else if(wasLastSuccess) {
					DialogManager.sharedManager().displayAlert(
						"Error Receiving Coins", 
						"Oops!\nYou have already received the coins for this email.", 
						"Okay",
						resourceTag
					);
					screen.Close ();
				} else if(wasinvalidEmail) {
					// The only reply that keeps the screen open: the flag is cleared so the user
					// can enter another address.
					submitted = false;
					emailMessage.SetActive(true);
					textinputEmail.Text = string.Empty;
				} else {
					DialogManager.sharedManager().displayAlert(
						"Error Sending Email Promotion Form", 
						"Oops!\nSomething went wrong\nplease try again later.", 
						"Okay",
						resourceTag
					);
					screen.Close ();
				}
			}, (www) => {
				// Failure callback: it stops the loader just as the reply path does, then alerts
				// and closes the screen.
				LoadingManager.sharedManager().stopLoading();
				submitted = false;
				LogManager.sharedManager.LogError ("Failed to send emil promotion form: " + www.error);
				DialogManager.sharedManager().displayAlert(
					"Error Sending email promotion Form", 
					"Oops!\nPlease check your internet\nconnection.", 
					"Okay",
					resourceTag
					);
				screen.Close ();
			});

		}

		public void Close()
		{
			screen.Close();
		}

		/// <summary>
		/// After the slide-in, the graphics layer is set back to its recorded position every frame.
		/// While the input has focus, both the instructions and the error message are hidden.
		/// </summary>
		void Update()
		{
			if(MoveWindow){
				graphicsLayer.transform.position = startLocation;
			}

			if(textinputEmail.IsFocus)
			{
				emailInsturctions.SetActive(false);
				emailMessage.SetActive(false);
			}
		}
	}	
}
