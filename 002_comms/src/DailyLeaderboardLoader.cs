/// <summary>
/// The players' board of one day: today's (DaysAgo 0) or yesterday's (1), each its own loader
/// in the leaderboard dialog.
/// </summary>
public class DailyLeaderboardLoader : PlayerLeaderboardLoader
{
	public int DaysAgo;

	public override string trackingTag
	{
		get { return DaysAgo == 0 ? "leaderboard_daily_today" : "leaderboard_daily_yesterday"; }
	}
}
