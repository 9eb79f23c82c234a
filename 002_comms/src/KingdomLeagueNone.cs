/// <summary>
/// The kingdom league when none is running.
/// </summary>
public class KingdomLeagueNone : KingdomLeagueStage
{
}
