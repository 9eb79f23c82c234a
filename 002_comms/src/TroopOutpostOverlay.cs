/*
 * Warns over a troop-assignable building when it has no guard or when its guard's troop is
 * upgrading. UpdateDisplay decides visibility and label text. It runs on Awake, on troop upgrade
 * start and finish events, and from Update when the assigned troop changes or an earlier pass
 * found the building not ready. Create starts tracking and looks up the building component.
 */
using UnityEngine;


using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class TroopOutpostOverlay : CanvasBuildingOverlayUI
{    
	[SerializeField]
	GameObject display = null;
	[SerializeField]
	UILabel label = null;
	
	TroopAssignableBuilding building;
	/// <summary>
	/// Set when the building is missing, busy or still being built, so that Update retries on the
	/// next frame.
	/// </summary>
	bool keepUpdating;
	TroopTemplate lastTroop;
	/// <summary>
	/// Records the last label shown (-1 none, 0 unguarded, 1 upgrading) so the text is rewritten
	/// only when it changes.
	/// </summary>
	int lastState = -1;

	void Awake()
	{	
		// While the building is still unset, this only hides the display and sets keepUpdating, so
		// Update runs it again later.
		UpdateDisplay();

		if (Session.HasProfile)
		{
			Session.Instance.Profile.Troops.UpgradeStarted += TroopUpgradeChanged;
			Session.Instance.Profile.Troops.UpgradeFinished += TroopUpgradeChanged;
		}
	}

    void Update()
    {
        if (building != null)
        {
            if (building.GetAssignedTroop() != lastTroop || keepUpdating)
            {
                keepUpdating = false;
                lastTroop = building.GetAssignedTroop();
                UpdateDisplay();
            }
        }
    }
	
	void TroopUpgradeChanged(int arg1, TroopLevelTO arg2)
	{
		UpdateDisplay();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (Session.HasProfile)
		{
			Session.Instance.Profile.Troops.UpgradeStarted -= TroopUpgradeChanged;
			Session.Instance.Profile.Troops.UpgradeFinished -= TroopUpgradeChanged;
		}
	}
	
	protected void UpdateDisplay()
	{
		// Guards against event calls that arrive after the component is destroyed.
		if (this)
		{
			if (building != null && building.Building != null && 
				!building.Building.WorkInProgress && !building.Building.BeingBuilt)
			{
				TroopTemplate troop = building.GetAssignedTroop();
				if (troop == null || troop.troopUpgradePath == null)
				{
					GameObjectUtils.SetActiveIfExists(display, true);
					if (label != null && lastState != 0)
					{
						label.text = Lang.Tran("outpost-overlay-no-troop", "Unguarded!");
						lastState = 0;
					}
				}
				else if (Session.HasProfile && Session.Instance.Profile.Troops != null)
				{
					TroopLevelTO troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath.id);
					// A non-zero upgrade stage start time counts as upgrading; any other case
					// hides the display.
					if (troopLevel != null && troopLevel.upgradeStageStartTime != 0)
					{
						GameObjectUtils.SetActiveIfExists(display, true);
						if (label != null && lastState != 1)
						{
							lastState = 1;
							label.text = Lang.Tran("outpost-overlay-troop-upgrading", "Guard Is Busy at Workshop!");
						}
					}
					else
					{
						GameObjectUtils.SetActiveIfExists(display, false);
					}
				}
				else
				{
					GameObjectUtils.SetActiveIfExists(display, false);
				}
			}
			else
			{
				GameObjectUtils.SetActiveIfExists(display, false);
				keepUpdating = true;
			}
		}
	}

	public static TroopOutpostOverlay Create (TileEntity entity)
	{
		var prefab = ResourceLoader.Instance.Load(Config.UIConfig.troopOutpostOverlayUI);
		if (prefab)
		{	
			var slot = WorldView.Current.AddOverlayUiPrefab<TroopOutpostOverlay>(prefab);
			
			if (slot != null)
			{
				slot.Track(entity);
                // Set after Track; until then UpdateDisplay keeps the display hidden and keeps
                // requesting retries.
                slot.building = entity.FindComponent<TroopAssignableBuilding>();
			}
			else
			{
				Logger.Error(LogDomain.WorldRender, "No TroopOutpostOverlay");
			}
			return slot;
		}
		
		return null;
	}
}
