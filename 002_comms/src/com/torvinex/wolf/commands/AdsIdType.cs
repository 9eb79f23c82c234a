/*
 * Kinds of advertising ID carried by AdsTrackingId; APP_SPECIFIC_ID is the default.
 */
namespace com.torvinex.wolf.commands
{
	public enum AdsIdType
	{
		APP_SPECIFIC_ID = 0,
		ANDROID_AD_ID = 1
	}
}
