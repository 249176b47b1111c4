/*
 * Four inbox action kinds, valued 0 to 3 in declaration order.
 */
namespace MelriRia
{
	public enum InboxActionType {
		INBOX_GIFT,
		INBOX_DISCOUNT,
		INBOX_FB_GIFT,
		INBOX_OPEN_MACHINE
	};
}
