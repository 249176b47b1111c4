using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A Facebook friend in the gifts list. The server says how many seconds are left until the
	/// player may send this friend a gift or ask one from them; those times count down from when
	/// they were set, and a negative time means no wait.
	/// </summary>
	public class FBGiftFriend
	{
		public string FirstName { get; private set; }
		public string LastName { get; private set; }
		public string ProfilePicture { get; private set; }
		public string FBID { get; private set; }
		public int Level { get; private set; }
		public bool IsInvitable { get; private set; }
		public string InviteID { get; private set; }

		private float giftAvailableAt;
		private float requestAvailableAt;

		public FBGiftFriend(string firstName, string lastName, string profilePicture, string fbId, int level, float timeUntilNextGift, float timeUntilNextRequest, bool isInvitable, string inviteId)
		{
			FirstName = firstName;
			LastName = lastName;
			ProfilePicture = profilePicture;
			FBID = fbId;
			Level = level;
			IsInvitable = isInvitable;
			InviteID = inviteId;
			giftAvailableAt = Time.realtimeSinceStartup + timeUntilNextGift;
			requestAvailableAt = Time.realtimeSinceStartup + timeUntilNextRequest;
		}

		public void setTimer(FBGiftsService.GIFT_TYPE giftType, float secondsLeft)
		{
			if (giftType == FBGiftsService.GIFT_TYPE.REQUEST_COINS || giftType == FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS)
			{
				requestAvailableAt = Time.realtimeSinceStartup + secondsLeft;
			}
			else
			{
				giftAvailableAt = Time.realtimeSinceStartup + secondsLeft;
			}
		}

		public bool CanSendGift()
		{
			return Time.realtimeSinceStartup >= giftAvailableAt;
		}

		public bool CanRequest()
		{
			return Time.realtimeSinceStartup >= requestAvailableAt;
		}
	}
}
