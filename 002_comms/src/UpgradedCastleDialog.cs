/*
 * Castle-upgrade dialog that adds a table of buildings unlocked by reaching the new castle level
 * and plays a level-up sound when enabled.
 */
using UnityEngine;
using System.Collections.Generic;


public class UpgradedCastleDialog : UpgradedBuildingDialog
{
    [SerializeField]
    private CastleUnlockCell cellPrefab;
    [SerializeField]
    private SAPooledUITable table;

    protected override void StartPopulation()
    {
        base.StartPopulation();
        int newCastleLevel = Session.Instance.Profile.CastleLevel;

        // Only unlocks gained by the last step are listed; a castle now at level 5 lists what
        // changed from 4 to 5.
        List<BuildingCastleUnlock> unlocks = TileWorldUtils.FindBuildingsUnlocked(newCastleLevel - 1, newCastleLevel);

        if (table)
        {
            table.KeepInvisible = true;
            table.Populate<CastleUnlockCell, BuildingCastleUnlock>(cellPrefab, unlocks, PopulateCell);
        }
    }

    void PopulateCell(CastleUnlockCell cell, BuildingCastleUnlock unlock)
    {
        cell.Populate(unlock);
    }

    void OnEnable()
    {
        Sound.PostEvent(TroopUtils.LEVEL_UP_SFX);
    }
}
