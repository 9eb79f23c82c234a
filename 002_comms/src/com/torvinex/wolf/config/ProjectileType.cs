namespace com.torvinex.wolf.config
{
	public enum ProjectileType
	{
		None = 0,
		TRACKING = 1,
		HomingMissile = 2
	}
}
