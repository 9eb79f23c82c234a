namespace com.torvinex.wolf.config
{
	public enum PostCastRetargetStrategy
	{
		None = 0,
		RetargetOnly = 1,
		ClosestEnemy = 2
	}
}
