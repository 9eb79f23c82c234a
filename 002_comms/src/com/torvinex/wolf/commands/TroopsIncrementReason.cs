/*
 * Lists one reason value, 0, which is also the enum's default.
 */
namespace com.torvinex.wolf.commands
{
	public enum TroopsIncrementReason
	{
		faction_reinstate = 0
	}
}
