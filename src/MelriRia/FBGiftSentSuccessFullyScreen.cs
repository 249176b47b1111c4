/*
 * Picks the confirmation text from the gift type that was sent and shows it. The OK button does
 * nothing until Setup subscribes onOk, which then closes the screen.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Confirms that Facebook gifts or requests went out; the message names what was sent and OK
	/// closes it.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class FBGiftSentSuccessFullyScreen : MonoBehaviour
	{
		public tk2dUIItem okButton;
		public GameObject messageTextObject;

		public void Setup(FBGiftsService.GIFT_TYPE giftType)
		{
			// Any gift type outside the four cases leaves the message empty.
			string message = string.Empty;
			switch (giftType)
			{
			case FBGiftsService.GIFT_TYPE.COINS:
				message = "Your coins gift was sent!";
				break;
			case FBGiftsService.GIFT_TYPE.FREESPINS:
				message = "Your free spins gift was sent!";
				break;
			case FBGiftsService.GIFT_TYPE.REQUEST_COINS:
				message = "Your request for coins was sent!";
				break;
			case FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS:
				message = "Your request for free spins was sent!";
				break;
			}
			((ITextComponent)messageTextObject.GetComponent(typeof(ITextComponent))).text = message;
			okButton.OnClick += onOk;
		}

		private void onOk()
		{
			// The handler removes itself before closing, so a later Setup on this screen adds just
			// one handler.
			okButton.OnClick -= onOk;
			GetComponent<Screen>().Close();
		}
	}
}
