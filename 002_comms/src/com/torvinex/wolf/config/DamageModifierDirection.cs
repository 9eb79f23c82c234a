/*
 * Sign of a damage modifier; POSITIVE is the zero default.
 */
namespace com.torvinex.wolf.config
{
	public enum DamageModifierDirection
	{
		POSITIVE = 0,
		NEGATIVE = 1
	}
}
