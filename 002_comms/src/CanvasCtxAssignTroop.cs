/*
 * Shows which troop is assigned to a building that accepts troop assignment, and lets the player
 * change it. Populate finds the building's assignment component. Update polls the assigned troop
 * each frame and redraws only when it changes. ChangeClicked queues a reassignment, which then
 * appears through that polling.
 */
using UnityEngine;
using comms;
using com.torvinex.wolf.config;


public class CanvasCtxAssignTroop : CanvasContextBase
{
    [SerializeField]
    private PortraitPanelSymbol portrait;

    [SerializeField]
    private GameObject troopAssigned;
    [SerializeField]
    private GameObject noTroopAssigned;

    private TroopTemplate lastTroop;
    private TroopAssignableBuilding building;

    public override void Populate(TileEntity entity)
    {
        base.Populate(entity);

        building = entity.FindComponent<TroopAssignableBuilding>();
        // Called directly so the view reflects the new building at once instead of waiting for the
        // next frame.
        Update();
    }

    void Start()
    {
        SetTroop(lastTroop);
    }

    void Update()
    {
        if (building != null && Session.Exists)
        {
            var troop = building.GetAssignedTroop();
            // Reference comparison keeps the widgets from being rebuilt every frame.
            if (troop != lastTroop)
            {
                lastTroop = troop;
                SetTroop(troop);
            }
        }
    }
    void SetTroop(TroopTemplate troop)
    {
        GameObjectUtils.SetActiveIfExists(troopAssigned, troop != null);
        GameObjectUtils.SetActiveIfExists(noTroopAssigned, troop == null);

        if (portrait)
        {
            portrait.SetTemplate(troop, false);
        }
    }

    void OnEnable()
    {
    }

    public void ChangeClicked()
    {
        // A reassignment is queued only for a non-null troop that differs from the current one.
        // Picking the same troop does nothing.
        TroopSelectorDialog.ShowForTroopOutpost((troop) =>
            {
                if(building != null && troop != null && troop != lastTroop)
                {
                    AssignTroopToBuildingCommand.Enqueue(building, troop);
                }
            },  lastTroop, building);
    }
}
