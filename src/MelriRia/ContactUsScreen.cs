/*
 * Runs a contact form that checks name, email and message in that order. It marks the first field
 * that fails by tinting it red and showing its instructions, then posts the three fields plus the
 * current log buffer to the server. A canSend flag stops a second send while a request is out;
 * only the failure callback sets it back, and success closes the screen. Update runs every frame:
 * it clears the error look on whichever field has focus, lifts the graphics layer as the message
 * grows and refreshes the character counter. setSupportFormData supplies the player that the
 * request is built with, so it is called before a send.
 */
namespace MelriRia
{
    using System.Text.RegularExpressions;
    using UnityEngine;

	[RequireComponent(typeof(Screen))]
	public class ContactUsScreen : MonoBehaviour {
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;
		public tk2dTextMesh characterCounter;
		public tk2dUITextInput textinputName;
		public tk2dUITextInput textinputEmail;
		public tk2dUITextInput textinputContent;

		public GameObject nameInstructions;
		public GameObject emailInsturctions;
		public GameObject messageInstructions;

		public GameObject graphicsLayer;

		private Screen screen;

		private Vector3 startLocation;
		private bool MoveWindow;
		public string resourceTag;
        public delegate void onSupportDelegate(string Name, string Email, string Message);

		private IPlayer player;
		/// <summary>
		/// Set to false once a valid form is dispatched; the failure callback resets it, while
		/// success closes the screen instead.
		/// </summary>
		bool canSend = true;

		void Start () {
			screen = GetComponent<Screen>();
			supportButton.OnClick			+=	onSupport;
			closeButton.OnClick				+=	onClose;
			// The window's rest position is captured only after the slide-in ends, so Update
			// leaves the layer alone until then rather than pinning it to a mid-animation
			// position.
			screen.onFinishSlideIn 			+= onFinishSlideInSetLocation;
		}

        public void setSupportFormData(IPlayer player)
		{
			this.player = player;
		}

		private void onFinishSlideInSetLocation ()
		{
			MoveWindow = true;
			startLocation = graphicsLayer.transform.position;
		}
		private void onSupport ()
		{
			if(canSend)
			{
				// The checks form an else-if chain, so each tap reports at most one invalid field,
				// and the first invalid one wins.
				if(string.Empty.Equals(this.textinputName.Text))
				{
					this.textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
					this.nameInstructions.SetActive(true);
				}
				else if(string.Empty.Equals(this.textinputEmail.Text) || 
                        !Regex.Match(this.textinputEmail.Text, "^[A-Z0-9._%+-]+@[A-Z0-9.-]+\\.[A-Z]{2,4}$", RegexOptions.IgnoreCase).Success)
				{
					this.textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
					this.emailInsturctions.SetActive(true);
					this.textinputEmail.Text = string.Empty;
				}
				else if(string.Empty.Equals(this.textinputContent.Text)) 
				{
					this.textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
					this.messageInstructions.SetActive(true);
				}
				else
				{
					// Cleared before the request goes out, so taps while loading fall into the
					// warning branch below.
					this.canSend = false;
					onSupport(textinputName.Text, textinputEmail.Text, textinputContent.Text);
				}
			}
			else
			{
				LogManager.sharedManager.LogWarnning("User tried to send contact form more than once, ignoring. ");
			}
		}

		private void onSupport(string Name, string Email, string Message)
		{
			// The loading indicator started here is stopped in both the success and failure
			// callbacks.
			LoadingManager.sharedManager().startLoading(20f, "sending...", null);
			
				// The payload bundles the log text with the form fields.
				ServerRequest request =  Reporter.getStandardServerRequestWithParameters(this.player,  new System.Collections.Generic.Dictionary<string, string>()
				{
					{"logs", LogManager.sharedManager.getLogsAsString()},
					{"name", Name},
					{"email", Email},
					{"message", Message}
				});
				request.sendRequest("send_form_email.php", (response) =>
				{
					LogManager.sharedManager.Log("Successfully sent support form. ");

                    LoadingManager.sharedManager().stopLoading();
					screen.Close();
				}, (response) =>
				{
                    LoadingManager.sharedManager().stopLoading();
					canSend = true;
					LogManager.sharedManager.LogError("Failed to send support form: " + response.error);
					DialogManager.sharedManager().displayAlert("Error Sending Support Form", 
						"Oops!\nPlease check your internet\nconnection.", "Okay", resourceTag);
				});
		}

		private void onClose ()
		{
			screen.Close();
		}

		void Update () {
			if(textinputContent.IsFocus && MoveWindow)
			{
				// Raises the layer by 45 units for each full 30 characters of message, e.g. 65
				// characters gives 65/30 = 2 steps, so 90 units up.
				this.graphicsLayer.transform.position = startLocation + new Vector3(0,  ((int)(textinputContent.Text.Length/30)) * 45, 0);
			}
			else if(MoveWindow)
			{
				this.graphicsLayer.transform.position = startLocation;
			}
			// Focusing a field undoes the red tint and hides the instructions that onSupport
			// turned on for it.
			if(textinputName.IsFocus)
			{
				if(this.textinputName.unSelectedStateGO != null)
				{
					this.textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
				}
				this.nameInstructions.SetActive(false);
			}
			if(textinputEmail.IsFocus)
			{
				if(this.textinputEmail.unSelectedStateGO != null)
				{
					this.textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
				}
				this.emailInsturctions.SetActive(false);
			}
			if(textinputContent.IsFocus)
			{
				if(this.textinputContent.unSelectedStateGO != null)
				{
					this.textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
				}
				this.messageInstructions.SetActive(false);
			}

			// Shows used over maximum length, e.g. "12/200" followed by "Characters" on a second
			// line.
			characterCounter.text = textinputContent.Text.Length.ToString() + "/" + textinputContent.maxCharacterLength.ToString() + "\nCharacters";
		}
	}
}
