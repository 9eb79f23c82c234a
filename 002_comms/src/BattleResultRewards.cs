using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The post-battle screen's loot: the resources the player raided in the battle, one symbol each.
/// </summary>
public class BattleResultRewards : MonoBehaviour
{
	[SerializeField] private ResourceAmountSymbol[] resourceSymbols = new ResourceAmountSymbol[0];
	[SerializeField] private UILabel title;
	[SerializeField] private GameObject progressArea;

	public void SetUpWon(BattleDirector director, bool showProgress)
	{
		GameObjectUtils.SetActiveIfExists(progressArea, showProgress);
		List<Resource> list = new List<Resource>();
		if (director != null && director.StolenResources != null)
		{
			foreach (KeyValuePair<ResourceType, int> stolen in director.StolenResources.ResourcesByType)
			{
				if (stolen.Value != 0)
				{
					list.Add(ConfigUtils.CreateResource(stolen.Key, stolen.Value));
				}
			}
		}
		PopulateUtil.Activate(title, Lang.Tran(director != null && director.UserWon ? "battle-rewards-won" : "battle-rewards-lost", "Rewards"));
		ContentFiller.ContentActivate(resourceSymbols, list, (symbol, resource) => symbol.SetCost(resource, false));
	}
}
