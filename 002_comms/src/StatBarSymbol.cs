using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class StatBarSymbol : BarSymbol
{
	public GameObject InternalInfo;  // only show info if there is something for me to say in the tooltip

	public CustomTextTooltipAnchor InternalTooltip;
	
	public TooltipAnchor.TooltipPosition ToolTipPosition;

	protected void Start()
	{
		if(InternalTooltip != null)
		{
			if(ToolTipPosition != TooltipAnchor.TooltipPosition.None)
			{
				InternalTooltip.Position = ToolTipPosition;
			}

			var tooltipPrefab = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.statTooltipPrefab);
			if (tooltipPrefab)
			{
				InternalTooltip.ToolTipPrefab = tooltipPrefab.GetComponent<Tooltip>();
			}
		}
	}
	
	
	public void Populate(EntityStat thisStat, EntityStat maxStat)
	{
		float currentStatValue = thisStat == null ? 0 : thisStat.value;

		Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
		SetValueString(thisStat == null ? string.Empty : EntityStatDisplayUtils.GetLocalisedValue(thisStat));
		// maxStat is dereferenced without a check; callers must pass a non-null max stat.
		SetValue(0f, maxStat.value);
		// The secondary slot holds the current value with a zero maximum.
		SetSecondaryValue(currentStatValue, 0f);
		SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, null));
	}

	public void PopulateUpgrade(EntityStat thisStat, EntityStat nextStat, EntityStat maxStat)
	{
		float currentStatValue = thisStat == null ? 0 : thisStat.value;
		float nextStatValue = nextStat == null ? currentStatValue : nextStat.value;

		Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
		// The value text shows current and next together as a diff string instead of a single
		// number.
		SetValueString(EntityStatDisplayUtils.GenerateDiffValueString(thisStat, nextStat));
		SetValue(currentStatValue, maxStat.value);
		SetSecondaryValue(nextStatValue, 0f);
		SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, nextStat));
	}

	public void PopulateBarsUpgrade(EntityStat thisStat, EntityStat nextStat, EntityStat maxStat)
	{
		float currentStatValue = thisStat == null ? 0 : thisStat.value;
		float nextStatValue = nextStat == null ? currentStatValue : nextStat.value;
		
		Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
		// This variant shows only the current number, formatted with the default precision.
		SetValueString(StringUtils.AddCommasToNumber(currentStatValue));
		SetValue(currentStatValue, maxStat.value);
		SetSecondaryValue(nextStatValue, 0f);
		SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, nextStat));
	}

	public void AnimateToNextStat()
	{
		// Tweens the displayed main value toward the stored next value over 0.75 seconds; HOTween
		// drives the property by name, so renaming DisplayedMainValue breaks this silently.
		Holoville.HOTween.HOTween.To(this, 0.75f, "DisplayedMainValue", SecondaryValue);
	}
	
	public void SetTooltip(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			if (InternalTooltip)
			{
				InternalTooltip.Set(null, null);
			}

			GameObjectUtils.SetActiveIfExists(InternalInfo, false);
		}
		else
		{
			if (InternalTooltip)
			{
				InternalTooltip.Set(Lang.Tran("stats-additional", "Stats"), text);
			}
			GameObjectUtils.SetActiveIfExists(InternalInfo, true);
		}
	}
	
	//Stat Settings is used when we want to override some options
	public static void PopulateUpgradeStats(List<StatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null, bool showChangesOnly = false)
	{
		//Template has the stats for the bottom stats (since back
		var mainStats = EntityStatDisplayUtils.GenerateStats(template, settings);
		var nextLevel = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindNextLevel(template), settings);
		var maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);

		if (showChangesOnly)
		{
			//From current to next
			var changedStats = EntityStatDisplayUtils.GetChangedStatNames(mainStats, nextLevel);
			//Use this array to filter the displaying stats
			maxStats = maxStats.FindAll(s => string.IsNullOrEmpty(s.textValue) && changedStats.Contains(s.name));
		}
		else
		{
			//Full <-> Max
			maxStats = maxStats.FindAll(s => string.IsNullOrEmpty(s.textValue));
		}

		//Bars aren't always the same count as stats, in that case, disable the remaining bars
		for (var i = 0; i < bars.Count; i++)
		{
			if(bars[i])
			{
				// Bars beyond the filtered stat list receive null and are hidden.
				var maxStat = maxStats != null && maxStats.Count > i ? maxStats[i] : null;
				if(maxStat == null)
				{
					bars[i].gameObject.SetActive(false);
					continue;
				}
				bars[i].gameObject.SetActive(true);

				var thisStat = EntityStatDisplayUtils.FindStat(mainStats, maxStat.name);
				var nextStat = EntityStatDisplayUtils.FindStat(nextLevel, maxStat.name);
				bars[i].PopulateUpgrade(thisStat, nextStat, maxStat);
			}
		}
	}

	//Stat Settings is used when we want to override some options
	public static void PopulateStats(List<StatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null)
	{
		//Template has the stats for the bottom stats (since back
		var mainStats = EntityStatDisplayUtils.GenerateStats(template, settings);
		var maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);

		//Bars aren't always the same count as stats, in that case, disable the remaining bars
		for (var i = 0; i < bars.Count; i++)
		{
			if(bars[i])
			{
				var maxStat = maxStats != null && maxStats.Count > i ? maxStats[i] : null;

				// Unlike the simple bar, a zero max still shows a bar here.
				if(maxStat == null)
				{
					bars[i].gameObject.SetActive(false);
					continue;
				}
				bars[i].gameObject.SetActive(true);

				var thisStat = EntityStatDisplayUtils.FindStat(mainStats, maxStat.name);
				bars[i].Populate(thisStat, maxStat);
			}
		}
	}
}
