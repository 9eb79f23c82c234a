using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The battle boosts the player owns: one entry per boost, kept with the player, added by rewards
/// and spent when a battle that used it is saved.
/// </summary>
public class UserBoosts : PlayerComponent
{
	private readonly List<OwnedBoost> owned = new List<OwnedBoost>();

	private BattleBoost lastUsed;

	public override void PopulateFromTO(PlayerTO to)
	{
		owned.Clear();
		if (to.boosts != null)
		{
			owned.AddRange(to.boosts);
		}
	}

	public override void PopulateToTO(PlayerTO to)
	{
		to.boosts = owned.ToArray();
	}

	public void AddBoost(string boostId)
	{
		owned.Add(new OwnedBoost { boost_id = boostId });
		Logger.InfoCh(LogChannels.Reward, "Boost added: " + boostId);
	}

	/// <summary>
	/// Uses up one of the player's boosts of this kind; no boost (null) spends nothing.
	/// </summary>
	public void SpendBoost(BattleBoost boost)
	{
		if (boost == null)
		{
			return;
		}
		lastUsed = boost;
		int index = owned.FindIndex(b => b.boost_id == boost.id);
		if (index >= 0)
		{
			owned.RemoveAt(index);
		}
		else
		{
			Logger.WarnCh(LogChannels.Reward, "Spent a boost the player does not own: " + boost.id);
		}
	}

	/// <summary>
	/// The boost the player spent last, to offer it first next time.
	/// </summary>
	public BattleBoost GetLastUsedBoost()
	{
		return lastUsed;
	}

	public List<OwnedBoost> GetOwnedBoosts()
	{
		return new List<OwnedBoost>(owned);
	}
}
