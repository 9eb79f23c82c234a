/*
 * Shows a production building's upgrade as a number that animates from the old value to the new
 * one. For a weapon workshop the number is the weapon level cap, and the labels explain it using
 * the player's faction name.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class UpgradedProductionDialog : UpgradedBuildingDialog
{
	public UILabel TopLabel;
	public UILabel BottomLabel;
	protected override void StartPopulation()
	{
		base.StartPopulation();
		// The old value is shown first; OnAnimationMarker switches to the new one at marker 1.
		this.UpdatedValue = this.GetValue(this.previousTemplate);
		if (this.thisTemplate != null && this.thisTemplate.type == BuildingType.WeaponWorkshop)
		{
			if (this.TopLabel != null)
			{
				this.TopLabel.text = Lang.Tran("workshop-building-upgrade-top", "MAXIMUM WEAPON LEVEL");
			}
			if (this.BottomLabel != null)
			{
				PlayerFaction faction = Session.Instance.Profile.Faction;
				FactionConfig playerFactionConfig = null;
				FactionConfig[] factionConfigs = Config.Shared.factionConfigs;
				// Keeps the faction config that is the player's own, so the text names the
				// player's faction.
				for (int i = 0; i < factionConfigs.Length; i++)
				{
					FactionConfig factionConfig = factionConfigs[i];
					if (factionConfig == faction.Faction)
					{
						playerFactionConfig = factionConfig;
					}
				}
				this.BottomLabel.text = Lang.Tran("workshop-building-upgrade-bottom", new Dictionary<string, string>
				{
					{
						"faction",
						(playerFactionConfig == null) ? string.Empty : Lang.Tran(playerFactionConfig.name, (string)null)
					}
				}, "Maximum Weapon level increased! Increase a [faction]'s weapon to increase their maximum level cap and make them more effective in battle!");
			}
		}
	}
	/// <summary>
	/// A weapon workshop's value is its cap, e.g. level 2 gives (1 + 2) * 10 = 30; other buildings
	/// give hourly output, e.g. 0.5 per second gives 1800; a null template gives 0.
	/// </summary>
	private int GetValue(BuildingTemplate buildingTemplate)
	{
		if (buildingTemplate != null)
		{
			if (buildingTemplate.type == BuildingType.WeaponWorkshop)
			{
				return (1 + buildingTemplate.level) * 10;
			}
			return (int)(buildingTemplate.productionResourcePerSec * 3600f);
		}
		return 0;
	}
	public override void OnAnimationMarker(int markIndex)
	{
		base.OnAnimationMarker(markIndex);
		if (markIndex == 1)
		{
			this.AnimateUpdatedValue(this.GetValue(this.thisTemplate));
		}
	}
}
