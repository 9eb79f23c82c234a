/// <summary>
/// Client features the game config switches on: a feature is on when the config lists a client
/// feature with its name.
/// </summary>
public static class ClientFeatureFlags
{
	public enum ClientFeatureType
	{
		AnyPurchaseClosesBundleDialog,
		BattleMenuAfterBattle,
		CanSkipOnTroopXPScreen,
		Combiners,
		DisableAlliances,
		EmptyShuttleOnTroopSelect,
		ForceUserToFillShuttle,
		MultipleCombiners,
		NewCasting,
		PointsEvents,
		PromptEmptyReceipts,
		RaidMenuAfterBattle,
		ResearchLab,
		ShareReplayButton,
		ShowMinionsInSpaceship,
		SpaceBridgeCombinerDialog,
		SquadSelect,
		TimeLimitedBundles,
		TimeLimitedChests
	}

	public static bool IsFeatureEnabled(ClientFeatureType feature)
	{
		return Config.Shared != null && Config.Shared.GetClientFeatureById(feature.ToString()) != null;
	}
}
