/*
 * Node kinds, sent as their int values; None, at zero, is the default.
 */
namespace com.torvinex.wolf.config
{
	public enum VFXNodeType
	{
		None = 0,
		ATTACK = 1,
		SHOOT = 2,
		VFX_DAMAGE = 3,
		Foot = 4,
		Traveling = 5,
		Continually = 6,
		DroneSpawn = 7
	}
}
