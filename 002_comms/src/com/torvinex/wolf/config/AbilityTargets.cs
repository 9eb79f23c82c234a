/*
 * Kinds of target an AbilityTemplate may aim at, sent as the ints 0 to 2.
 */
namespace com.torvinex.wolf.config
{
	public enum AbilityTargets
	{
		Enemy = 0,
		Friendly = 1,
		Self = 2
	}
}
