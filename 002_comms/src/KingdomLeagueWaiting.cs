/// <summary>
/// The kingdom league's waiting stage.
/// </summary>
public class KingdomLeagueWaiting : KingdomLeagueStage
{
}
