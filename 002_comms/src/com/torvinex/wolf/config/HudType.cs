/*
 * Names HUD kinds; BATTLE_HUD is the only member and equals default(HudType).
 */
namespace com.torvinex.wolf.config
{
	public enum HudType
	{
		BATTLE_HUD = 0
	}
}
