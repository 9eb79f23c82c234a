/// <summary>
/// The kingdom league stage just after it ended.
/// </summary>
public class KingdomLeaguePost : KingdomLeagueStage
{
}
