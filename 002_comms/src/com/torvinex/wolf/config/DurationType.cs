/*
 * Units for Duration.type; MILLIS is 0, so it is the value whenever no type is stored.
 */
namespace com.torvinex.wolf.config
{
	public enum DurationType
	{
		MILLIS = 0,
		SECONDS = 1,
		MINUTES = 2,
		HOURS = 3
	}
}
