/*
 * Lists perk modifier kinds; the sole member is also the enum default.
 */
namespace com.torvinex.wolf.config
{
	public enum PerkModifierType
	{
		GoldPlundered = 0
	}
}
