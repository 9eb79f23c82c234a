/*
 * Shows the troop behind an upgrade path, with its name and portrait, resolved through the
 * profile's troop level.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// A troop's name and portrait for a reward row, with the experience it earned.
/// </summary>
public class TroopDetailComponent : MonoBehaviour
{
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private PortraitPanelSymbol portrait;
	public TroopXPGainLabel xpGain;

	public TroopUpgradePath UpgradePath { get; private set; }

	public void Setup(TroopUpgradePath upgradePath)
	{
		UpgradePath = upgradePath;
		TroopTemplate troop = null;
		if (upgradePath != null && Session.HasProfile)
		{
			// The profile's level record names the troop id. Without a profile, a record or a
			// config entry, troop stays null and the portrait is left untouched.
			TroopLevelTO level = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(upgradePath.id);
			troop = level == null ? null : Config.Shared.GetTroopById(level.troopId);
		}
		PopulateUtil.Activate(nameLabel, troop == null ? null : Lang.Tran(troop.name, troop.name));
		if (portrait && troop != null)
		{
			portrait.SetTemplate(troop, false);
		}
	}
}
