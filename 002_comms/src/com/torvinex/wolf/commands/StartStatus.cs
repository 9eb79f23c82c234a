/*
 * Two start outcomes; started is 0, the enum's default value.
 */
namespace com.torvinex.wolf.commands
{
	public enum StartStatus
	{
		started = 0,
		alreadyStarted = 1
	}
}
