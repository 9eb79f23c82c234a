/*
 * Lists retarget strategies; numbering starts at 1, so the default 0 names no member.
 */
namespace com.torvinex.wolf.config
{
	public enum PostCastRetargetStrategy
	{
		RetargetOnly = 1,
		ClosestEnemy = 2
	}
}
