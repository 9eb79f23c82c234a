/*
 * Builds the post-battle loot from the battle director in one pass through SetUpWon. The raided
 * amounts become one resource symbol each. GetRewards then gathers a list of rewards, and that one
 * list feeds both the row table and the dot table, so rows and dots always match in number. A null
 * director gives no symbols, no rows, no dots and the "lost" title. The method is also used after
 * a lost battle, since the title key is chosen from UserWon.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// The post-battle screen's loot: the resources the player raided in the battle, one symbol each,
/// and the battle's rewards, one row each (the experience each troop earned, a won campaign node's
/// rewards), with a dot per row.
/// </summary>
public class BattleResultRewards : MonoBehaviour
{
	[SerializeField] private ResourceAmountSymbol[] resourceSymbols = new ResourceAmountSymbol[0];
	[SerializeField] private UILabel title;
	[SerializeField] private GameObject progressArea;
	[SerializeField] private SAPooledUITable rewardRows;
	[SerializeField] private RewardItem rewardRow;
	[SerializeField] private TroopXPRewardItem troopXPRow;
	[SerializeField] private SAPooledUITable rewardDots;
	[SerializeField] private ConsolidatedRewardDot rewardDot;

	public void SetUpWon(BattleDirector director, bool showProgress)
	{
		GameObjectUtils.SetActiveIfExists(progressArea, showProgress);
		List<Resource> stolenResources = new List<Resource>();
		if (director != null && director.StolenResources != null)
		{
			foreach (KeyValuePair<ResourceType, int> stolen in director.StolenResources.ResourcesByType)
			{
				// A type raided at zero gets no symbol, so a battle that took only gold shows a
				// single symbol.
				if (stolen.Value != 0)
				{
					stolenResources.Add(ConfigUtils.CreateResource(stolen.Key, stolen.Value));
				}
			}
		}
		PopulateUtil.Activate(title, Lang.Tran(director != null && director.UserWon ? "battle-rewards-won" : "battle-rewards-lost", "Rewards"));
		ContentFiller.ContentActivate(resourceSymbols, stolenResources, (symbol, resource) => symbol.SetCost(resource, false));

		List<RewardData> rewards = director == null ? new List<RewardData>() : GetRewards(director);
		if (rewardRows != null && rewardRow != null && troopXPRow != null)
		{
			rewardRows.Populate<RewardData>((table, reward, index) =>
			{
				// A troop-experience reward uses the troop XP prefab and any other reward uses the
				// generic row. A row whose Setup returns false is still handed to the table, but
				// hidden.
				ConsolidatedRewardItem row = reward.troopXp != null ? (ConsolidatedRewardItem)table.GetPooledInstance(troopXPRow) : table.GetPooledInstance(rewardRow);
				row.gameObject.SetActive(row.Setup(reward));
				return row.gameObject;
			}, rewards);
		}
		if (rewardDots != null && rewardDot != null)
		{
			// There is one dot per reward, indexed from zero; three rewards give dots 0, 1 and 2.
			rewardDots.Populate(rewardDot, Enumerable.Range(0, rewards.Count), (dot, index) => dot.SetIndex(index));
		}
	}

	/// <summary>
	/// The experience each deploy earned, then the rewards of a won campaign node.
	/// </summary>
	private static List<RewardData> GetRewards(BattleDirector director)
	{
		List<RewardData> rewards = new List<RewardData>();
		// Troop experience is added first, so it always leads the rows and dots.
		foreach (TroopExperienceEarnedTO earned in director.Setup.PopulateToBattleResult(director.World).troopsExperienceEarned)
		{
			rewards.Add(new RewardData { troopXp = earned });
		}
		// Node rewards are added only on a win, and are marked as already claimed.
		CampaignNode node = director.UserWon ? director.Setup.GetCampaignNode() : null;
		if (node != null)
		{
			foreach (BaseReward reward in node.winRewards)
			{
				rewards.Add(new RewardData { baseReward = new RewardTO { rewardTemplate = reward, claimed = true } });
			}
		}
		return rewards;
	}
}
