/// <summary>
/// Enum of the various types of "Roosters" (subscribers to regularly updated
/// functions with a specifically managed registry) registered with the RoosterHQManager
/// Used when switching "states" of the amoeba (UI or HQ) to prevent / restrict function
/// </summary>
public enum RoosterType
{
	/// <summary>
	/// Values are explicit so stored or registered numbers keep their meaning; append new types
	/// rather than renumbering.
	/// </summary>
	LogViewTime               = 0, // The amount of time them player has spent on the Replay Log menu
	/// <summary>
	/// Troop and titan counts leave out units that are defending or being healed, except
	/// TitanDefendersCount, which counts only defenders.
	/// </summary>
	TroopsAvailableCount      = 1, // The total number of Troops the player has, excluding defenders and being healed.
	TitansAvailableCount      = 2, // The total number of Titans the player has, excluding defenders and being healed.
	TitanDefendersCount       = 3, // The total number of Titans the player has defending their base.
	TitanTroopsCount          = 4, // The total number of Titans the player has that are not defenders or being healed.
	/// <summary>
	/// View-time types measure time spent on one particular menu.
	/// </summary>
	TroopsViewTime            = 5, // The amount of time the player has spent on the Training/Crest/Troop menu
	TitansViewTime            = 6, // The amount of time the player has spent on the Breeding/Titan menu
	InventoryViewTime         = 7, // The amount of time the player has spent on the Inventory menu
}
