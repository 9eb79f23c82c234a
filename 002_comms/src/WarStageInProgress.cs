using com.torvinex.wolf.model;

/// <summary>
/// A running alliance war: the player's morale (one point per attack) and the rival nodes, each
/// taken when won.
/// </summary>
public class WarStageInProgress : WarContestStage
{
	public override int GetPlayerMorale(UserProfile profile)
	{
		return Data == null || Data.klProgress == null ? 0 : Data.klProgress.morale;
	}

	/// <summary>
	/// Each attack costs one morale, so the player's morale is the attacks they have left.
	/// </summary>
	public override int GetNumberOfStrikesRemainingForPlayer(string clide)
	{
		return Data == null || Data.klProgress == null ? 0 : Data.klProgress.morale;
	}

	public override void OnPlayerStartAttackNode(UserProfile profile, string nodeId)
	{
		if (Data != null && Data.klProgress != null && Data.klProgress.morale > 0)
		{
			Data.klProgress.morale--;
		}
	}

	public override void ScorePointsForWinningNode(string nodeId)
	{
		if (Data == null)
		{
			return;
		}
		if (Data.klProgress != null)
		{
			Data.klProgress.points++;
			Data.klProgress.wins++;
		}
		WarNodeTO node = ArrayUtils.Find(Data.nodes, n => n.nodeId == nodeId);
		if (node != null && Session.HasProfile)
		{
			node.clide = Session.Instance.Profile.Clide;
		}
	}

	/// <summary>
	/// The first node the player's side does not hold yet.
	/// </summary>
	public WarNodeTO GetPlayerNodeToAttack()
	{
		if (Data == null || !Session.HasProfile)
		{
			return null;
		}
		string clide = Session.Instance.Profile.Clide;
		return ArrayUtils.Find(Data.nodes, n => n.clide != clide);
	}
}
