/*
 * Modes for WorldVariableAction; set is zero and thus the default.
 */
namespace com.torvinex.wolf.config
{
	public enum WorldVariableMode
	{
		set = 0,
		add = 1,
		max = 2
	}
}
