/*
 * Runs the HUD shown while visiting another player's base. It shows the defending owner's name and
 * alliance, switches to visit music, and ends the world session on exit. It opens the owner's
 * profile only when the world setup allows it and a profile exists.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class VisitHud : BaseHudUi
{
	[SerializeField] private UILabel label;
	[SerializeField] private UILabel allianceName;
	[SerializeField] private BuildingInfoTip buildingInfo;

	private void Start()
	{
		if (buildingInfo)
		{
			buildingInfo.gameObject.SetActive(true);
		}

		var info = TileWorld.Primary.DefensiveOwner.PlayerInfo;
		PopulateUtil.Populate(label, info.Name);
		PopulateUtil.Activate(allianceName, info.Alliance == null ? null : info.Alliance.Name);

		Sound.SwitchMusic(Sound.Music.Visit);
	}

	public void ExitClicked()
	{
		TileWorld.Primary.WorldSession.OnEndOfSession();
	}

	public void ProfileClicked()
	{
		if (TileWorld.Primary.Setup.ShowVisitedPlayerProfileDialog)
		{
			var info = TileWorld.Primary.DefensiveOwner.PlayerInfo;
			if (info != null && info.Profile != null)
			{
				PlayerProfileDialog.Show(info.Profile);
			}
		}
	}

	public static VisitHud Show()
	{
		var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.visitHud) as GameObject;
		// Returns null when the prefab cannot be loaded, instead of adding anything.
		return prefab == null ? null : RootUI.AddPrefab<VisitHud>(prefab);
	}
}
