/*
 * Points event kinds; totaliserAlliance is 0, the default, so it is never written.
 */
namespace com.torvinex.wolf.liveconfig
{
	public enum PointsEventType
	{
		totaliserAlliance = 0
	}
}
