/*
 * Lists projectile kinds, numbered from 1; the default 0 has no name.
 */
namespace com.torvinex.wolf.config
{
	public enum ProjectileType
	{
		TRACKING = 1,
		HomingMissile = 2
	}
}
