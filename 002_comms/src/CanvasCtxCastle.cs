/*
 * Castle context that adds a table of the buildings unlocked for the profile to the standard
 * upgrade panel.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasCtxCastle : CanvasContextUpgrade
{
    [SerializeField]
    private CastleUnlockCell cellPrefab;
    [SerializeField]
    private SAPooledUITable table;

    public override void Populate(TileEntity entity)
    {
        // Checked before the base call so the table is rebuilt only when a different entity is
        // shown, not when the same entity is repopulated.
        bool isNew = CurrentEntity != entity;

        base.Populate(entity);

        var unlocks = TileWorldUtils.FindBuildingsUnlocked(Session.Instance.Profile, 0);
        if (table)
        {
            if (isNew)
            {
                table.KeepInvisible = true;
                table.Populate<CastleUnlockCell, BuildingCastleUnlock>(cellPrefab, unlocks, PopulateCell);
            }
        }
    }

    void PopulateCell(CastleUnlockCell cell, BuildingCastleUnlock unlock)
    {
        cell.Populate(unlock);
    }
}
