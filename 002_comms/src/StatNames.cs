/// <summary>
/// Shared string keys for player statistics, covering battle results, win streaks, purchase
/// spending, loyalty and events. TitanOffenceWonPrefix ends with a hyphen, ready to be joined to a
/// suffix. Because these are constants, their values are copied into calling code at compile time,
/// so changing one requires rebuilding the callers.
/// </summary>
public static class StatNames
{
	public const string PVPStart                = "pvp-start";
	public const string OffenceEasyWon          = "offence-easy-won";
	public const string OffenceMediumWon        = "offence-medium-won";
	public const string OffenceHardWon          = "offence-hard-won";
	public const string DefenceWon              = "defence-won";
	public const string OffenceWon              = "offence-won";
	public const string TitanOffenceWonPrefix   = "titan-offence-won-";
	public const string BattleBestStreak        = "battle-best-streak";
	public const string EliteBestStreak         = "elite-best-streak";
	public const string IAPSpend                = "iap-spend";
	public const string IAPCount                = "iap-count";
	public const string IAPBestSpend            = "best-iap-spend";
	public const string LoyaltyEarned           = "loyalty-earned";
	public const string PointEventStart			= "point-event-start";
	public const string MeanIAPSpend			= "mean-iap-spend";
}
