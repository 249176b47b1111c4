/*
 * Lists the player's Facebook friends from the fbgiftservice.php endpoint and sends or asks for
 * coin and free-spin gifts through Facebook game requests. Setup must give the shared instance a
 * player before pollFriendsData runs, because requests are built from that player and parsed
 * friends go into the list Setup creates. pollFriendsData refills FriendsList, highest level
 * first, and then fires onSuccessfulResponse. SendGift first has the server approve recipients
 * through validateAndSendGifts, which also refreshes the friends' timers. It then posts the
 * Facebook request for the approved ids and reports each outcome as a GIFT_SENT analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;

namespace MelriRia
{
	public class FBGiftsService
	{

		Player m_Player;
		string GET_FRIENDS_ACTION = "GET_FRIENDS";
		string SEND_ACTION = "SEND";
		string ASKFOR_ACTION = "ASKFOR";
		string CLAIM_ACTION = "CLAIM";
		string VALIDATE_ACTION = "VALIDATE";

		List<FBGiftFriend> m_FBGiftFriendsList;

		private static FBGiftsService m_Instance;

		/// <summary>
		/// Only getFBDetails sets this, and nothing here clears it, so it tells whether friends
		/// were loaded at least once.
		/// </summary>
		private bool m_GotResponse;

		public System.Action onSuccessfulResponse;
		System.Action onResponseFailure;

		/// <summary>
		/// The coins id goes with COINS and REQUEST_COINS, and the free-spins id goes with the
		/// other two gift types.
		/// </summary>
		string COINS_FB_OBJECT_ID = "YOUR_COINS_FB_OBJECT_ID";
		string FREE_SPINS_FB_OBJECT_ID = "YOUR_FREE_SPINS_FB_OBJECT_ID";

		public bool GotResponse
		{
			get
			{
				return m_GotResponse;
			}
		}

		public static FBGiftsService instance
		{
			get
			{
				if (m_Instance == null) 
				{
					m_Instance = new FBGiftsService();
				}
				return m_Instance;
			}
		}



		public List<FBGiftFriend> FriendsList
		{
			get
			{
				return m_FBGiftFriendsList;
			}
		}

		/// <summary>
		/// An existing list is kept on repeated calls, so lists returned by FriendsList stay in
		/// use; getFBDetails adds to this list without creating it.
		/// </summary>
		public void Setup(Player player)
		{
			m_Player = player;
			if (m_FBGiftFriendsList == null) 
			{
				m_FBGiftFriendsList = new List<FBGiftFriend>();
			}
		}

		public void pollFriendsData()
		{
			// A failed request only calls onFailure, which leaves the current friends list as it
			// was.
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("action_type", GET_FRIENDS_ACTION);
			parameters.Add("accessToken", FacebookManager.instance.getAccessToken());
			ServerRequest request = Reporter.getStandardServerRequestWithParameters(m_Player,parameters);

			request.sendRequest("fbgiftservice.php",
				(ServerResponse serverResponse) => {
				getFBDetails(serverResponse.text);
			},(ServerResponse serverResponse) => {
				onFailure();
			});
		}

		void onFailure()
		{
			if(onResponseFailure!=null)
				onResponseFailure();
		}

		void getFBDetails(string result)
		{
			m_GotResponse = true;

			if(m_FBGiftFriendsList!=null)
				m_FBGiftFriendsList.Clear();
			JSONObject jsonObject = new JSONObject (result);

			string profilePicture = null;
			string firstName = null;
			string lastName = null;
			string fbId = null;
			int level = 1;

			float timeUntilNextGift = -1;
			float timeUntilNextRequest = -1;
			string inviteId = null;
			bool isInvitable = false;

			// The list is already cleared, so a body without a data array leaves it empty, yet
			// onSuccessfulResponse still fires.
			if (jsonObject.hasFieldOfType ("data", JSONObject.Type.ARRAY)) 
			{
				JSONObject dataJSon = jsonObject.GetField ("data");
				foreach (var json in dataJSon.list) 
				{
					string levelStr = "1";

					json.GetStringSafe(out fbId, "id");
					json.GetStringSafe(out firstName, "first_name");
					json.GetStringSafe(out lastName, "last_name");
					json.GetStringSafe(out profilePicture, "picture");
					json.GetStringSafe(out levelStr, "level");
					json.GetFloatSafe(out timeUntilNextGift, "time_until_next_gift");
					json.GetFloatSafe(out timeUntilNextRequest, "time_until_next_request");
					json.GetBoolSafe(out isInvitable, "is_invitable");
					json.GetStringSafe(out inviteId, "invite_id");

					// A level that does not parse makes TryParse give 0, which is raised to 1;
					// "abc" becomes 1, "-3" becomes 1, and "12" stays 12.
					int.TryParse(levelStr, out level);

					if(level<1)level = 1;

					m_FBGiftFriendsList.Add(new FBGiftFriend(firstName, lastName, profilePicture, fbId,level,timeUntilNextGift,timeUntilNextRequest,isInvitable,inviteId));
				}
			}

			// Comparing y to x gives descending order, so levels 3, 7 and 5 end up as 7, 5, 3;
			// equal levels have no fixed order.
			m_FBGiftFriendsList.Sort((FBGiftFriend x,FBGiftFriend y)=>{return y.Level - x.Level;});

			if(onSuccessfulResponse!=null)
				onSuccessfulResponse();

		}

		public enum GIFT_TYPE
		{
			COINS,
			FREESPINS,
			REQUEST_COINS,
			REQUEST_FREESPINS,
		}

		public void SendGift(List<string> recipientsIds,GIFT_TYPE giftType, Action<GIFT_TYPE> onSuccess = null,Action onFailure = null,Action onCancelled = null,Dictionary<string, string> additionalParams = null)
		{
			string uniqueGiftId = System.Guid.NewGuid().ToString();

			string objectID = string.Empty;
			string message = string.Empty;
			OGActionType actionType = OGActionType.SEND;
			switch(giftType)
			{
			case GIFT_TYPE.COINS:
				message = "Here are some free coins for you";
				actionType = OGActionType.SEND;
				objectID = COINS_FB_OBJECT_ID;
				break;
			case GIFT_TYPE.FREESPINS:
				message = "Here are some free spins for you";
				actionType = OGActionType.SEND;
				objectID = FREE_SPINS_FB_OBJECT_ID;
				break;
			case GIFT_TYPE.REQUEST_COINS:
				message = "Hi, can you send me coins?";
				actionType = OGActionType.ASKFOR;
				objectID = COINS_FB_OBJECT_ID;
				break;
			case GIFT_TYPE.REQUEST_FREESPINS:
				message = "Hi, can you send me free spins?";
				actionType = OGActionType.ASKFOR;
				objectID = FREE_SPINS_FB_OBJECT_ID;
				break;
			}

			JSONObject dataJson = new JSONObject();
			dataJson.AddField("gift_type",giftType.ToString());
			dataJson.AddField("unique_gift_id",uniqueGiftId);
		
			bool isGiftAll = recipientsIds.Count > 1;

			// These analytics parameters start with every requested recipient, and the approved
			// ids overwrite gifts_count and fb_id_receiver later. Each outcome adds its keys once,
			// because Dictionary.Add throws on a key that is already present.
			var parameters = new Dictionary<string, string>() {
				{ "giftid", uniqueGiftId },
				{ "type", giftType.ToString() },
				{ "gifts_count", recipientsIds.Count.ToString () },
				{ "is_gift_all", isGiftAll.ToString () },
				{ "fb_id_receiver", string.Join(",", recipientsIds.ToArray()) }
			};

			// Only the ids the server approves, with invite ids standing in for invitable friends,
			// reach the Facebook request.
			validateAndSendGifts (recipientsIds, giftType, uniqueGiftId, (List<string> recipients) => {
				if(recipients.Count>0)
				{
					parameters["gifts_count"] = recipients.Count.ToString ();
					parameters["fb_id_receiver"] = string.Join(",", recipients.ToArray());
					parameters.Add("is_success","true");
					FacebookManager.instance.sendGameRequests (actionType, objectID, message, recipients,
						null, dataJson.ToString (), null, 
						result => {
							parameters.Add("message",result.RawResult);
							parameters.Add("notification_sent","true");
							parameters.Add("request_id",result.RequestID);
							AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT",parameters);
							if(onSuccess!=null)
								onSuccess(giftType);
						}, 
						result => {
							parameters.Add("message",result.RawResult);
							parameters.Add("notification_sent","false");
							AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT",parameters);
							if(onSuccess!=null)
								onSuccess(giftType);
						},
						() => {
							parameters.Add("message","Cancelled");
							parameters.Add("notification_sent","false");
							AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT",parameters);
							if(onSuccess!=null)
								onSuccess(giftType);
						}
					);
					
				}
				else
				{
					// Validation worked but approved nobody: the event is logged as success
					// without a notification, and the caller gets onFailure.
					parameters.Add("is_success","true");
					parameters.Add("notification_sent","false");
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT",parameters);
					if(onFailure!=null)
						onFailure();
				}
				
			}, () => 
			{
				parameters.Add("is_success","false");
				parameters.Add("notification_sent","false");
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT",parameters);
				if(onFailure!=null)
					onFailure();
			}, additionalParams);


		}

		/// <summary>
		/// A response without a recipients array gives an empty id list, and SendGift handles that
		/// as a failure.
		/// </summary>
		void validateAndSendGifts(List<string> recipientsIds,GIFT_TYPE giftType, string uniqueGiftId, Action<List<string>> onSuccess,Action onFailure,Dictionary<string, string> additionalParams)
		{
			var parameters = new Dictionary<string, string>() {
				{ "action_type", VALIDATE_ACTION },
				{ "type",  giftType.ToString () },
				{ "unique_gift_id", uniqueGiftId },
				{ "name" , FacebookManager.instance.cachedFaceBookDetails.fullName }
			};

			// The extra keys must not repeat action_type, type, unique_gift_id, name or
			// recipients, or Add throws ArgumentException.
			if (additionalParams != null) {
				foreach (string key in additionalParams.Keys) {
					parameters.Add (key, additionalParams [key]);
				}
			}

			JSONObject recipientsData = new JSONObject ();

			JSONObject recipientsToAdd = new JSONObject ();
			foreach (var recipient in recipientsIds) {
				recipientsToAdd.Add (recipient);
			}
			recipientsData.AddField ("recipients", recipientsToAdd);

			parameters.Add ("recipients", recipientsData.ToString());
			ServerRequest request = Reporter.getStandardServerRequestWithParameters(m_Player,parameters);
			
			request.sendRequest ("fbgiftservice.php",
			                     (ServerResponse serverResponse) => {
				List<string> validIds = new List<string>();
				JSONObject responseData = new JSONObject (serverResponse.text);
				
				if (responseData.hasFieldOfType ("recipients", JSONObject.Type.ARRAY)) 
				{
					JSONObject dataJSon = responseData.GetField ("recipients");
					foreach (var json in dataJSon.list) 
					{
						string id = string.Empty;
						float timeLeft = 0.0f;
						bool isApproved = false;

						json.GetStringSafe(out id, "fb_id");
						json.GetFloatSafe(out timeLeft, "time_left");
						json.GetBoolSafe(out isApproved, "approved");

						// Entries without an fb_id are dropped. A friend found in the list gets
						// its timer for this gift type from time_left, and an invitable friend is
						// addressed by InviteID. Ids not in the list pass through unchanged, but
						// only approved entries are kept.
						if(!string.IsNullOrEmpty(id))
						{
							FBGiftFriend friend = m_FBGiftFriendsList.Find(x => x.FBID == id);
							if (friend != null) {
								friend.setTimer (giftType, timeLeft);
								if(friend.IsInvitable)
								{
									id = friend.InviteID;
								}
							}
							if(isApproved)
								validIds.Add (id);
						}
					}
				}
				
				if(onSuccess!=null)
					onSuccess(validIds);
				
			},
			                     (ServerResponse serverResponse) => {
				if(onFailure!=null)
					onFailure();
			});
		}

	}

}
