using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A troop's level and experience toward its next level, with the button that opens its upgrade.
/// </summary>
public class TroopUpgradeControl : MonoBehaviour
{
	[SerializeField] private UILabel levelLabel;
	[SerializeField] private BarSymbol xpBar;
	[SerializeField] private ButtonSymbol upgradeButton;

	public TroopTemplate Troop { get; private set; }

	public void Setup(TroopTemplate troop)
	{
		Troop = troop;
		PopulateUtil.Activate(levelLabel, troop == null ? null : Lang.Tran("level-short", "Level", troop.level.ToString()));
		if (xpBar && troop != null && Session.HasProfile)
		{
			var level = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
			TroopTemplate next = troop.GetNextLevel();
			xpBar.SetValue(level == null ? 0 : level.GetEffectiveXp(), next == null ? 1 : next.xpRequired);
		}
		GameObjectUtils.SetActiveIfExists(upgradeButton, troop != null);
	}
}
