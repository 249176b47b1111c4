using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The player's inbox on the game server (gifts, discounts, Facebook gifts, machine gifts). PollInbox refreshes
	/// the held messages from the server's "messages" array; SendRequest claims or deletes one, and a claim's effect
	/// comes out through the service's events.
	/// </summary>
	public class InboxService
	{
		/// <summary>
		/// What a request does to a message: claims or deletes it.
		/// </summary>
		public enum REQUEST_TYPE { CLAIM, DELETE }

		/// <summary>
		/// Why a claim failed: the server refused the action, or the request failed.
		/// </summary>
		public enum CLAIM_FAILURE_STATES { BAD_ACTION, CONNECTION_ERROR }

		private const string URL = "inbox.php";

		private static InboxService _instance;

		public event Action<InboxMessage> onMessageAdded;
		public event Action<InboxMessage> onMessageRemoved;
		public event Action<int> onMessageCountChange;
		public event Action<int, Vector3> onBalanceAdd;
		public event Action OnOpenStore;
		public event Action<List<string>, FBGiftsService.GIFT_TYPE> onSendGift;
		public event Action<int, int, List<string>> onFreeSpinsGiftAdd;

		private Player player;
		private List<InboxMessage> m_Messages = new List<InboxMessage>();

		public static InboxService instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new InboxService();
				}
				return _instance;
			}
		}

		public List<InboxMessage> messages { get { return m_Messages; } }

		public int messageCount { get { return m_Messages.Count; } }

		public void Setup(Player player)
		{
			this.player = player;
			PollInbox(null);
		}

		// onComplete runs once the server answered or failed; a failed poll keeps the messages already held.
		// Messages gone from the reply are removed, new ids are added, each with its event.
		public void PollInbox(Action onComplete)
		{
			ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, new Dictionary<string, string> { { "action", "getmessages" } });
			request.sendRequest(URL, (ServerResponse response) =>
			{
				JSONObject json = new JSONObject(response.text);
				if (json.hasFieldOfType("messages", JSONObject.Type.ARRAY))
				{
					List<InboxMessage> received = new List<InboxMessage>();
					foreach (JSONObject messageJson in json.GetField("messages").list)
					{
						received.Add(new InboxMessage(messageJson));
					}
					int oldCount = m_Messages.Count;
					foreach (InboxMessage message in m_Messages.ToArray())
					{
						if (received.Find(m => m.id == message.id) == null)
						{
							removeMessage(message);
						}
					}
					foreach (InboxMessage message in received)
					{
						if (getMessageByID(message.id) == null)
						{
							addMessage(message);
						}
					}
					if (oldCount != m_Messages.Count && onMessageCountChange != null) onMessageCountChange(m_Messages.Count);
				}
				else
				{
					LogManager.sharedManager.LogWarnning("inbox reply holds no messages");
				}
				if (onComplete != null) onComplete();
			}, (ServerResponse response) =>
			{
				LogManager.sharedManager.LogWarnning("failed to poll inbox: " + response.error);
				if (onComplete != null) onComplete();
			});
		}

		// The server answers {"success":true}; {"success":false,"error":"bad_action","reason":...} for an action that
		// can't be done. A done request drops the message, and a claim then applies its action.
		public void SendRequest(InboxMessage message, Action onSuccess, Action<CLAIM_FAILURE_STATES, string> onFailure, REQUEST_TYPE requestType)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>
			{
				{ "action", requestType == REQUEST_TYPE.CLAIM ? "claim" : "delete" },
				{ "messageid", message.id }
			};
			ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, parameters);
			request.sendRequest(URL, (ServerResponse response) =>
			{
				JSONObject json = new JSONObject(response.text);
				bool success;
				if (json.GetBoolSafe(out success, "success") && success)
				{
					removeMessage(message);
					if (onMessageCountChange != null) onMessageCountChange(m_Messages.Count);
					if (requestType == REQUEST_TYPE.CLAIM)
					{
						message.action.ApplyAction();
					}
					if (onSuccess != null) onSuccess();
					return;
				}
				string error, reason;
				json.GetStringSafe(out error, "error");
				json.GetStringSafe(out reason, "reason");
				if (onFailure != null) onFailure(error == "bad_action" ? CLAIM_FAILURE_STATES.BAD_ACTION : CLAIM_FAILURE_STATES.CONNECTION_ERROR, reason);
			}, (ServerResponse response) =>
			{
				if (onFailure != null) onFailure(CLAIM_FAILURE_STATES.CONNECTION_ERROR, response.error);
			});
		}

		public InboxMessage getMessageByID(string id)
		{
			return m_Messages.Find(message => message.id == id);
		}

		public int getNumberOfGifts()
		{
			return countOfType(InboxActionType.INBOX_GIFT);
		}

		public int getNumberOfDiscounts()
		{
			return countOfType(InboxActionType.INBOX_DISCOUNT);
		}

		public int getNumberOfFBGifts()
		{
			return countOfType(InboxActionType.INBOX_FB_GIFT);
		}

		public bool hasDiscountPromotionID(string discountPromoId)
		{
			if (string.IsNullOrEmpty(discountPromoId))
			{
				return false;
			}
			return m_Messages.Exists(message => message.discountPromoId == discountPromoId);
		}

		private int countOfType(InboxActionType type)
		{
			return m_Messages.FindAll(message => message.action.type == type).Count;
		}

		private void addMessage(InboxMessage message)
		{
			m_Messages.Add(message);
			message.action.OnAddBalance += raiseBalanceAdd;
			message.action.OnOpenStore += raiseOpenStore;
			message.action.OnSendGift += raiseSendGift;
			message.action.OnFreeSpinsAdd += raiseFreeSpinsAdd;
			if (onMessageAdded != null) onMessageAdded(message);
		}

		private void removeMessage(InboxMessage message)
		{
			if (m_Messages.Remove(message) && onMessageRemoved != null) onMessageRemoved(message);
		}

		private void raiseBalanceAdd(int amount, Vector3 position)
		{
			if (onBalanceAdd != null) onBalanceAdd(amount, position);
		}

		private void raiseOpenStore()
		{
			if (OnOpenStore != null) OnOpenStore();
		}

		private void raiseSendGift(List<string> recipients, FBGiftsService.GIFT_TYPE giftType)
		{
			if (onSendGift != null) onSendGift(recipients, giftType);
		}

		private void raiseFreeSpinsAdd(int freeSpins, int bet, List<string> stages)
		{
			if (onFreeSpinsGiftAdd != null) onFreeSpinsGiftAdd(freeSpins, bet, stages);
		}
	}
}
