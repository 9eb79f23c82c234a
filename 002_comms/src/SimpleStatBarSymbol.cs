/*
 * Shows one entity stat as a title, a current value label and an optional arrow with a next value,
 * plus an info icon whose tooltip carries extra stat text. The static PopulateStats and
 * PopulateUpgradeStats build stat lists from a template and its max level, plus its next level for
 * upgrades. They then walk the bar list by index: bars past the end of the filtered max-level list
 * are hidden, and each shown bar gets the stats found under that max stat's name. PopulateInitial
 * and PopulateUpgrade set decimalPlaces first, because SetValue and SetSecondaryValue redraw the
 * labels through the Displayed* setters, which format with it.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class SimpleStatBarSymbol : MonoBehaviour, Symbolic {
	public UILabel InternalTitleLabel;
	public UILabel InternalValueLabel;
	public UILabel InternalSecondaryValueLabel;
    public GameObject InternalInfo;  // only show info if there is something for me to say in the tooltip

	public CustomTextTooltipAnchor InternalTooltip;

	public TooltipAnchor.TooltipPosition ToolTipPosition;

    public GameObject InternalArrow;  // UISprite

	/// <summary>
	/// Both displayed values stay at -1 until the first SetValue or SetSecondaryValue call.
	/// </summary>
	private float displayedMainValue = -1;
	private float displayedSecondaryValue = -1;
	/// <summary>
	/// Digits after the decimal point for both value labels. It is taken from the current stat at
	/// the start of each Populate call.
	/// </summary>
	private int decimalPlaces;

    public float MainValue {
        get;
        private set;
    }

    public float SecondaryValue {
        get;
        private set;
    }

    protected void Start() {
        if (InternalTooltip != null) {
            // The anchor's own position is kept unless a position other than None is chosen here.
            if (ToolTipPosition != TooltipAnchor.TooltipPosition.None) {
                InternalTooltip.Position = ToolTipPosition;
            }

            var tooltipPrefab = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.statTooltipPrefab);
            if (tooltipPrefab)
            {
                InternalTooltip.ToolTipPrefab = tooltipPrefab.GetComponent<Tooltip>();
            }
        }
    }

	public void PopulateInitial(EntityStat thisStat, EntityStat maxStat)
	{
		decimalPlaces = EntityStatDisplayUtils.GetDecimalPlaces(thisStat);
		// A missing current stat counts as 0 for the next value label.
		float currentStatValue = thisStat == null ? 0 : thisStat.value;

		Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
		SetValueString(thisStat == null ? string.Empty : EntityStatDisplayUtils.GetLocalisedValue(thisStat));
		SetValue(0);
        SetSecondaryValue(currentStatValue);
		SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, null));

        // this stat will have a 0 max value and be a simple stat that isn't leveled so hide the unnecessary bits
        if (thisStat != null && maxStat != null && maxStat.value < 0.001f)
        {
            // With both stats present, a max under 0.001 hides the arrow and next value. For
            // example, max 0 hides them and max 5 shows them.
            SetNextValueVisibility(false);
        }
        else
        {
            SetNextValueVisibility(true);
        }
	}

    public void SetNextValueVisibility(bool state)
    {
        if (InternalArrow != null)
        {
            this.InternalArrow.gameObject.SetActive(state);
        }

        if (InternalSecondaryValueLabel != null)
        {
            this.InternalSecondaryValueLabel.gameObject.SetActive(state);
        }
    }

    public void PopulateUpgrade(EntityStat thisStat, EntityStat nextStat, EntityStat maxStat)
	{
        decimalPlaces = EntityStatDisplayUtils.GetDecimalPlaces(thisStat);
        float currentStatValue = thisStat == null ? 0 : thisStat.value;
        // With no next stat the current value is reused, so current 12 with no next level shows 12
        // on both sides.
        float nextStatValue = nextStat == null ? currentStatValue : nextStat.value;

        Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
        SetValueString(StringUtils.AddCommasToNumber(currentStatValue, decimalPlaces));

        SetValue(currentStatValue);
        SetSecondaryValue(nextStatValue);
		SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, nextStat));

        // A current value within 0.001 of the max hides the arrow and next value. For example, 10
        // against max 10 hides them, while 9 against 10 shows them.
        if (thisStat != null && maxStat != null && System.Math.Abs(thisStat.value - maxStat.value) < 0.001f)
        {
            SetNextValueVisibility(false);
        }
        else
        {
            SetNextValueVisibility(true);
        }
	}

	/// <summary>
	/// Null or empty text clears the tooltip and hides InternalInfo. Other text is shown under a
	/// localised header and makes the info icon visible.
	/// </summary>
	public void SetTooltip(string text) {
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
	public static void PopulateUpgradeStats(List<SimpleStatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null, bool showChangesOnly = false)
	{
		//Template has the stats for the bottom stats (since back
		var mainStats = EntityStatDisplayUtils.GenerateStats(template, settings);
		// Next and max level stats are built with the same settings as the current ones, so names
		// match across the three lists for FindStat.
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
			// Null or destroyed entries are skipped and keep their current active state.
			if(bars[i])
			{
				// An index past the filtered list yields null and hides the bar. For example, 5
				// bars and 3 stats hide bars 3 and 4.
				var maxStat = maxStats != null && maxStats.Count > i ? maxStats[i] : null;
				if(maxStat == null)
				{
					bars[i].gameObject.SetActive(false);
					continue;
				}
				bars[i].gameObject.SetActive(true);

				// The current and next values are looked up by the max stat's name, so bar order
				// follows the filtered max list.
				var thisStat = EntityStatDisplayUtils.FindStat(mainStats, maxStat.name);
				var nextStat = EntityStatDisplayUtils.FindStat(nextLevel, maxStat.name);
				bars[i].PopulateUpgrade(thisStat, nextStat, maxStat);
			}
		}
	}

    //Stat Settings is used when we want to override some options
    public static void PopulateStats(List<SimpleStatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null)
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
				
				// Unlike the upgrade path, text-valued stats are not filtered out here, but a max
				// value of zero or below hides the bar.
				if(maxStat == null || maxStat.value <= 0f)
				{
					bars[i].gameObject.SetActive(false);
					continue;
				}
				bars[i].gameObject.SetActive(true);

				var thisStat = EntityStatDisplayUtils.FindStat(mainStats, maxStat.name);
				bars[i].PopulateInitial(thisStat, maxStat);
			}
		}
	}
	
#region Symbol members
	
	public string Title
	{
		get
		{
			return InternalTitleLabel ? InternalTitleLabel.text : null;
		}
		set
		{
			if (InternalTitleLabel)
			{
				InternalTitleLabel.text = value;
			}
		}
	}
	
	public void SetValueString(string value)
	{
		if (InternalValueLabel)
		{
			InternalValueLabel.text = value;
		}
	}
	
	public void SetValue(float value)
	{
		// The logical value is stored, then the displayed copy is set, which redraws the label at
		// once.
		MainValue = value;
		DisplayedMainValue = value;
	}

    public void SetSecondaryValue(float value)
    {
        SecondaryValue = value;
        DisplayedSecondaryValue = value;
    }

	public float DisplayedMainValue
	{
		get
		{
			return displayedMainValue;
		}
		set
		{
			// Every assignment redraws the label, not only those made through SetValue.
			displayedMainValue = value;
			DrawValueString();
		}
	}
	
	public float DisplayedSecondaryValue
	{
		get
		{
			return displayedSecondaryValue;
		}
		set
		{
			displayedSecondaryValue = value;
			DrawSecondaryValueString();
		}
	}
	
	private void DrawValueString()
	{
		if(InternalValueLabel)
		{
			// The number is formatted with whatever decimalPlaces holds at draw time.
			InternalValueLabel.text = StringUtils.AddCommasToNumber(displayedMainValue, decimalPlaces);
		}
	}
	
	private void DrawSecondaryValueString()
	{
		if (InternalSecondaryValueLabel)
		{
            InternalSecondaryValueLabel.text = StringUtils.AddCommasToNumber(displayedSecondaryValue, decimalPlaces);
		}
	}
#endregion
}
