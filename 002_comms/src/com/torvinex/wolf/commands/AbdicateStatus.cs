/*
 * Result codes for an abdicate command, where OK is the zero default.
 */
namespace com.torvinex.wolf.commands
{
	public enum AbdicateStatus
	{
		OK = 0
	}
}
