/*
 * Lists the resources raided in a battle plus the viewer's own honour change, and activates one
 * resource symbol for each entry.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesStolen : BaseBattleLogInfo
{
	public ResourceAmountSymbol[] Symbols;

	public override void Populate(BattleResultTO resultTo, bool isAttack)
	{
		List<Resource> stolen = new List<Resource>(ConfigUtils.GetRaidedResources(resultTo));
		// Only the viewer's side is added, and only when it is nonzero. A defence with
		// defenderHonourChange -5 appends an honour entry of -5.
		if (!isAttack && resultTo.defenderHonourChange != 0)
		{
			stolen.Add(ConfigUtils.CreateResource(ResourceType.HONOUR, resultTo.defenderHonourChange));
		}
		else if (isAttack && resultTo.attackerHonourChange != 0)
		{
			stolen.Add(ConfigUtils.CreateResource(ResourceType.HONOUR, resultTo.attackerHonourChange));
		}
		ContentFiller.ContentActivate(Symbols, stolen, delegate(ResourceAmountSymbol ui, Resource resource)
		{
			ui.SetCost(resource, false);
		});
	}
}
