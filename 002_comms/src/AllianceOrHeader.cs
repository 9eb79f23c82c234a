using com.torvinex.wolf.liveconfig;

/// <summary>
/// A row of the points event's team ranking: a team with its score and position, or (no team)
/// the header of a tier.
/// </summary>
public class AllianceOrHeader
{
	public Alliance alliance;
	public int score;
	public int position;
	public PointsEventLeaderboardTier leaderboardTier;
	public int tierIndex;
}
