using com.torvinex.wolf.model;

/// <summary>
/// The stages of an alliance war. Only a running war has morale and nodes to attack.
/// </summary>
public abstract class WarStage : ContestStageBase
{
	public virtual int GetPlayerMorale(UserProfile profile)
	{
		return 0;
	}

	public virtual void UpdatePlayerProgress(WarPlayerProgressUpdateTO update)
	{
	}

	public virtual void OnPlayerStartAttackNode(UserProfile profile, string nodeId)
	{
	}

	public virtual void ScorePointsForWinningNode(string nodeId)
	{
	}
}
