using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A troop's details: portrait, name and description, its stats (against another level when
/// given), and its upgrade buttons.
/// </summary>
public class TroopDetailPanel : MonoBehaviour
{
	public PortraitPanelSymbol Portrait;
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public StatBarSymbol[] StatBars = new StatBarSymbol[0];
	public GameObject UpgradeButtons;

	public bool ShowTexts = true;

	/// <summary>
	/// compareTo, when given, is the level the stats are compared with; techniqueLevel -1 takes the
	/// player's.
	/// </summary>
	public void SetTemplate(TroopTemplate troop, TroopTemplate compareTo, int techniqueLevel, bool greyedOut)
	{
		if (Portrait)
		{
			Portrait.SetTemplate(troop, greyedOut, techniqueLevel);
		}
		PopulateUtil.Activate(NameLabel, ShowTexts ? Lang.Tran(EntityConfigUtils.GetName(troop)) : null);
		PopulateUtil.Activate(DescriptionLabel, ShowTexts ? Lang.Tran(EntityConfigUtils.GetDesc(troop)) : null);
		if (compareTo != null)
		{
			StatBarSymbol.PopulateUpgradeStats(new System.Collections.Generic.List<StatBarSymbol>(StatBars), compareTo, null, false);
		}
		else
		{
			StatBarSymbol.PopulateStats(new System.Collections.Generic.List<StatBarSymbol>(StatBars), troop, null);
		}
	}

	public void ShowUpgradeButtons(bool show)
	{
		GameObjectUtils.SetActiveIfExists(UpgradeButtons, show);
	}
}
