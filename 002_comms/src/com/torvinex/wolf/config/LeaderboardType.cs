/*
 * Leaderboard kinds, sent as ints, so the explicit numbers must not change; Unknown is zero and
 * the default.
 */
namespace com.torvinex.wolf.config
{
	public enum LeaderboardType
	{
		Unknown = 0,
		Players = 1,
		Alliances = 2,
		AllianceWarsGlobal = 3,
		MyAlliances = 4,
		MyAllianceMembers = 5,
		DailyDribblesThisDay = 6,
		DailyDribblesYesterday = 7,
		AllianceTierThisPointsEvent = 8,
		PLAYER_HONOR = 9,
		PVE_LEVEL = 10,
		ALLIANCE_HONOR = 11,
		ALLIANCE_LEVEL = 12
	}
}
