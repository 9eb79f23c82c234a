using com.torvinex.wolf.model;

/// <summary>
/// The stages of an alliance war. Only a running war has morale and nodes to attack.
/// </summary>
public abstract class WarContestStage : ContestStageBase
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

	/// <summary>
	/// Attacks the player has left in the war: none unless it is running.
	/// </summary>
	public virtual int GetNumberOfStrikesRemainingForPlayer(string clide)
	{
		return 0;
	}

	/// <summary>
	/// The war's screen is the alliance's war screen, whatever the stage.
	/// </summary>
	public override BaseDialog ShowMainDialog()
	{
		return AllianceLeagueRaidDialog.Show();
	}

	/// <summary>
	/// How far an alliance has come in the war: the nodes of the war the player's alliance
	/// fights, as the last contest state brought them.
	/// </summary>
	public virtual WarProgressItemTO GetProgressOfAlliance(string allianceId)
	{
		return new WarProgressItemTO { nodes = Data == null || Data.nodes == null ? new WarNodeTO[0] : Data.nodes };
	}
}
