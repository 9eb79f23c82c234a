/*
 * Live state of an entry; ready is 0, so it is the default and is never written.
 */
namespace com.torvinex.wolf.liveconfig
{
	public enum LiveStatus
	{
		ready = 0,
		live = 1
	}
}
