/*
 * Lists building kinds as numbered values, with some names sharing a number. Unspecified is 0 and
 * so is the default of any unset BuildingType field.
 */
namespace com.torvinex.wolf.config
{
	public enum BuildingType
	{
		Unspecified = 0,
		CASTLE = 1,
		Castle = CASTLE,
		castle = CASTLE,
		STORAGE = 2,
		Storage = STORAGE,
		Producer = 3,
		producer = Producer,
		Defence = 4,
		TechBlock = 5,
		Decoration = 6,
		Obstacle = 7,
		workshop = 8,
		WeaponWorkshop = workshop,
		GEN_BLACKSMITH = 9,
		barrack = 10,
		TROOP_SHIP = 11,
		TROOP_SETUP = 12,
		DEFENCE_PLACEHOLDER = 13,
		COMBINER_LAB = 14,
		CombinerLab = COMBINER_LAB,
		combinerLab = COMBINER_LAB,
		SPACE_BRIDGE = 15,
		SpaceBridge = SPACE_BRIDGE,
		alliancePortal = 16,
		titanBattleRoost = 17,
		BlueprintFactory = 18,
		CASTLE_EXPANSION_ROOM = 19
	}
}
