/// <summary>
/// The kingdom league's running stage.
/// </summary>
public class KingdomLeagueInProgress : KingdomLeagueStage
{
}
