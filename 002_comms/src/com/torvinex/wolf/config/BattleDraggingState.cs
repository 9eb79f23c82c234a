/*
 * Defines a single-state enum whose only member, Any, is also its default value.
 */
namespace com.torvinex.wolf.config
{
	public enum BattleDraggingState
	{
		Any = 0
	}
}
