/*
 * Tags an AbilityTemplate can carry, sent as the int values 0 to 4.
 */
namespace com.torvinex.wolf.config
{
	public enum AbilityTag
	{
		Primary = 0,
		ManualCast = 1,
		EngageDistract = 2,
		SpawnAroundTarget = 3,
		DontTowardTarget = 4
	}
}
