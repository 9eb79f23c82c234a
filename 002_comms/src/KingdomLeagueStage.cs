using com.torvinex.wolf.model;

/// <summary>
/// The stages of the kingdom league: the player's war record in it.
/// </summary>
public abstract class KingdomLeagueStage : ContestStageBase
{
	public void UpdateProgress(ContestParticipantUpdateTO update)
	{
		if (Data != null && update.klProgress != null)
		{
			Data.klProgress = update.klProgress;
		}
	}
}
