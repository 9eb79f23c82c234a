/*
 * Fills the stat bars of a building upgrade dialog after the base population runs.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class UpgradedDefaultDialog : UpgradedBuildingDialog
{
	[SerializeField]
	private List<SimpleStatBarSymbol> statBars;
	protected override void StartPopulation()
	{
		base.StartPopulation();
		this.StatBarsSequence(this.previousTemplate, this.thisTemplate);
	}
	protected void StatBarsSequence(EntityTemplate fromTemplate, EntityTemplate toTemplate)
	{
		// A previous template at level zero means a fresh build, so the bars show only the new
		// template's stats; otherwise they show the change from the previous one.
		if (fromTemplate != null && fromTemplate.level == 0)
		{
			SimpleStatBarSymbol.PopulateStats(this.statBars, toTemplate, null);
		}
		else
		{
			SimpleStatBarSymbol.PopulateUpgradeStats(this.statBars, fromTemplate, null, false);
		}
	}
	private float GetValue(List<EntityStat> stats, EntityStat maxStat)
	{
		EntityStat entityStat = EntityStatDisplayUtils.FindStat(stats, maxStat.name, true);
		return (entityStat != null) ? entityStat.value : 0f;
	}
}
