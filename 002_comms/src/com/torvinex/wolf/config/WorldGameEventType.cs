/*
 * Game event kinds; levelstart is zero, so it is also the default.
 */
namespace com.torvinex.wolf.config
{
	public enum WorldGameEventType
	{
		levelstart = 0
	}
}
