/*
 * Lists reward sources; BUILDING_UPGRADE and TroopBasicUpgrade are aliases sharing the values of
 * Building and TROOP_UPGRADE.
 */
namespace com.torvinex.wolf.config
{
	public enum RewardSourceType
	{
		Building = 1,
		BUILDING_UPGRADE = Building,
		TROOP_UPGRADE = 2,
		TroopBasicUpgrade = TROOP_UPGRADE,
		quest = 3,
		stone = 4,
		WAR_REWARD = 5,
		ADMIN_TOOLS = 6,
		FROM_EVENT_POINT = 7,
		SUPPLY_DROP = 8
	}
}
