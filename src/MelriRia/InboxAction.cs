using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// What claiming an inbox message does, by its type: a gift or a Facebook gift adds its "amount" of coins
	/// (a Facebook gift also sends a gift back to its "sender_id"), a discount opens the store, an open-machine
	/// message gives its "free_spins" at "bet" on its "stages".
	/// </summary>
	public class InboxAction : IInboxAction
	{
		public event Action<int, Vector3> OnAddBalance;
		public event Action OnOpenStore;
		public event Action<int, int, List<string>> OnFreeSpinsAdd;
		public event Action<List<string>, FBGiftsService.GIFT_TYPE> OnSendGift;

		private readonly InboxActionType m_Type;
		private readonly int m_Amount;
		private readonly int m_FreeSpins;
		private readonly int m_Bet;
		private readonly List<string> m_Stages = new List<string>();
		private readonly string m_SenderId;
		private InboxMessageDisplay m_Display;

		public InboxActionType type { get { return m_Type; } }

		public InboxAction(string messageType, JSONObject json)
		{
			switch (messageType)
			{
				case "discount": m_Type = InboxActionType.INBOX_DISCOUNT; break;
				case "fb_gift": m_Type = InboxActionType.INBOX_FB_GIFT; break;
				case "open_machine": m_Type = InboxActionType.INBOX_OPEN_MACHINE; break;
				default: m_Type = InboxActionType.INBOX_GIFT; break;
			}
			json.GetIntegerSafe(out m_Amount, "amount");
			json.GetIntegerSafe(out m_FreeSpins, "free_spins");
			json.GetIntegerSafe(out m_Bet, "bet");
			json.GetStringSafe(out m_SenderId, "sender_id");
			if (json.hasFieldOfType("stages", JSONObject.Type.ARRAY))
			{
				foreach (JSONObject stage in json.GetField("stages").list)
				{
					m_Stages.Add(stage.str);
				}
			}
		}

		public void RegisterMessageDisplay(InboxMessageDisplay messageDisplay)
		{
			m_Display = messageDisplay;
		}

		public void ApplyAction()
		{
			switch (m_Type)
			{
				case InboxActionType.INBOX_GIFT:
					if (OnAddBalance != null) OnAddBalance(m_Amount, displayPosition());
					break;
				case InboxActionType.INBOX_FB_GIFT:
					if (OnAddBalance != null) OnAddBalance(m_Amount, displayPosition());
					if (!string.IsNullOrEmpty(m_SenderId) && OnSendGift != null) OnSendGift(new List<string> { m_SenderId }, FBGiftsService.GIFT_TYPE.COINS);
					break;
				case InboxActionType.INBOX_DISCOUNT:
					if (OnOpenStore != null) OnOpenStore();
					break;
				case InboxActionType.INBOX_OPEN_MACHINE:
					if (OnFreeSpinsAdd != null) OnFreeSpinsAdd(m_FreeSpins, m_Bet, m_Stages);
					break;
			}
		}

		// Coins fly from the message's place in the inbox, or from the middle when it is not shown.
		private Vector3 displayPosition()
		{
			return m_Display != null ? m_Display.transform.position : Vector3.zero;
		}
	}
}
