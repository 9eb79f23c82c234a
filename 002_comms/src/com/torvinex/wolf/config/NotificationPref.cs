/*
 * Notification preference codes with fixed, gapped values; none of them is zero.
 */
namespace com.torvinex.wolf.config
{
	public enum NotificationPref
	{
		DEFENCE_NOTIFICATION = 1,
		ALLIANCE_REQUEST_RECIEVED_4 = 4,
		NEVER_11_BUILDING_COMPLETE = 11,
		NEVER_30_PROMO_IMPORTANT = 30,
		NEVER_33_ITEM_COLLECTED = 33
	}
}
