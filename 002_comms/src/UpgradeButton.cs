using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The upgrade button of a building or troop: its cost on the multi-cost button and the level it
/// leads to; while a building works, it offers to skip the work for premium currency instead.
/// </summary>
public class UpgradeButton : MonoBehaviour
{
	public MultiCostButton MultiButton;
	public UILabel LevelLabel;

	public void SetUpgradable(Resource[] costs, int level, bool upgradable)
	{
		if (MultiButton)
		{
			MultiButton.SetupCosts(costs, MultiCostButton.ButtonUse.Regular);
			MultiButton.SetButtonEnabled(MultiCostButton.ButtonUse.Regular, upgradable);
		}
		PopulateUtil.Activate(LevelLabel, Lang.Tran("upgrade-to-level", "level", level.ToString(), "Upgrade to level [level]"));
	}

	/// <summary>
	/// Work under way: the button finishes it now for the premium cost.
	/// </summary>
	public void SetSkip(int cost)
	{
		if (MultiButton)
		{
			MultiButton.SetupCosts(new[] { ConfigUtils.CreateResource(ResourceType.HARD_CURRENCY, cost) }, MultiCostButton.ButtonUse.Skip);
			MultiButton.SetButtonEnabled(MultiCostButton.ButtonUse.Skip, true);
		}
		PopulateUtil.Activate(LevelLabel, Lang.Tran("upgrade-skip", "Finish now"));
	}

	public void UpdateForBuilding(EntityBuilding building, bool animated)
	{
		if (building == null)
		{
			return;
		}
		if (building.WorkInProgress)
		{
			SetSkip(building.GetSkipWorkCost());
			return;
		}
		BuildingTemplate next = building.FindNextLevel();
		if (next == null)
		{
			if (MultiButton)
			{
				MultiButton.SetupCosts(null, MultiCostButton.ButtonUse.Regular);
				MultiButton.SetButtonEnabled(MultiCostButton.ButtonUse.Regular, false);
			}
			PopulateUtil.Activate(LevelLabel, Lang.Tran("upgrade-maxlevel", "Max level"));
			return;
		}
		SetUpgradable(next.costs, next.level, true);
	}
}
