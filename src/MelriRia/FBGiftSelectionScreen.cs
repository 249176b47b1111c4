using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Asks which gift to send to (or request from) the chosen friends: coins or free spins; the choice is
	/// passed on and the screen closes, as does its close button.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class FBGiftSelectionScreen : MonoBehaviour
	{
		public bool isRequest;

		[SerializeField] private GameObject m_DescriptionTextObject;
		[SerializeField] private tk2dUIItem m_CoinsButton;
		[SerializeField] private tk2dUIItem m_FreeSpinsButton;
		[SerializeField] private tk2dUIItem m_CloseButton;

		private Action<FBGiftsService.GIFT_TYPE> m_OnSelect;

		void Awake()
		{
			m_CoinsButton.OnClick += () => select(isRequest ? FBGiftsService.GIFT_TYPE.REQUEST_COINS : FBGiftsService.GIFT_TYPE.COINS);
			m_FreeSpinsButton.OnClick += () => select(isRequest ? FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS : FBGiftsService.GIFT_TYPE.FREESPINS);
			m_CloseButton.OnClick += () => GetComponent<Screen>().Close();
		}

		public void Setup(string description, Action<FBGiftsService.GIFT_TYPE> onSelect, VegasFBGiftServiceScreen.GIFT_CONTEXT context)
		{
			m_DescriptionTextObject.GetComponent<ITextComponent>().text = description;
			m_OnSelect = onSelect;
			isRequest = context == VegasFBGiftServiceScreen.GIFT_CONTEXT.REQUEST;
		}

		private void select(FBGiftsService.GIFT_TYPE giftType)
		{
			GetComponent<Screen>().Close();
			m_OnSelect(giftType);
		}
	}
}
