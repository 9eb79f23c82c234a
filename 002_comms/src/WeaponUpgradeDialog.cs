/*
 * Shows a troop's upgrade dialog with its name, stars, level, power and class icon, plus an
 * upgrade button set either for the next level or for skipping a stage under way. Show loads the
 * prefab from the shared UI config, falls back to the baked config, and passes the upgrade path to
 * SetUp. The button's click runs HandleStartUpgrade. It finishes a running stage through
 * FinishUpgrade, unlocks a workshop slot through UnlockSlot when none is free, or checks the
 * requirements and enqueues the stage start. HandleStartUpgrade reads the troop that SetTroop
 * stores.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for the Upgrade Troop Dialog
/// </summary>
public class WeaponUpgradeDialog : BaseDialog
{
    #region Private Properties

    /// <summary>
    /// Owned troop template stored by SetTroop. HandleStartUpgrade reads its upgrade path id and
    /// computes its next level.
    /// </summary>
    private TroopTemplate troop;

    #endregion

    #region Inspector Exposed

    [SerializeField] private UpgradeButton upgradeButton;
    [SerializeField] private TroopSelectorGridItem itemPrefab;
    [SerializeField] private GameObject faceMarker;
    [SerializeField] private List<StatUpgradeSymbol> upgradeStats;
    [SerializeField] private UILabel troopName;
    [SerializeField] private UILabel powerValue;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UILabel powerLabel;
    [SerializeField] private TroopStarComponent troopStars;
    [SerializeField]
    public UISprite troopClassIcon;
    #endregion

    void Awake()
    {
        if (this.upgradeButton != null)
        {
            // The click ignores the button argument and always goes to HandleStartUpgrade.
            this.upgradeButton.MultiButton.Clicked += (btn => HandleStartUpgrade());
        }
    }

    public static WeaponUpgradeDialog Show(TroopUpgradePath upgradePath)
    {
        // The shared config's prefab reference wins, and the baked one is used only when it is
        // null. Show returns null when no prefab, loaded object or dialog results.
        var prefab = Config.Shared.uiConfig.upgradeWeaponDialog ?? Config.SharedBaked.uiConfig.upgradeWeaponDialog;
        if(prefab != null)
        {
            var prefabObject = ResourceLoader.Instance.Load(prefab);
            if(prefabObject != null)
            {
                var dialog = RootUI.AddDialogPrefab<WeaponUpgradeDialog>(prefabObject);
                if(dialog != null)
                {
                    dialog.SetUp(upgradePath);
                    return dialog;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Sets up the upgrade troop dialog
    /// </summary>
    /// <param name="upgradePath">The upgrade path of the troop to show</param>
    public void SetUp(TroopUpgradePath upgradePath)
    {
        if(upgradePath != null)
        {
            this.SetTroop(upgradePath);
        }
    }

    private void SetTroop(TroopUpgradePath upgradePath)
    {
        // Without a session nothing is filled in. The stats are hidden first, and nothing in this
        // method turns them back on.
        if (Session.Exists && upgradePath != null)
        {
            // Set the stats to be disabled by default
            if(this.upgradeStats != null)
            {
                foreach (var stat in this.upgradeStats)
                {
                    if (stat != null)
                    {
                        stat.gameObject.SetActive(false);
                    }
                }
            }
            
            //Name
            if (this.troopName != null && upgradePath.troopIdentity != null)
            {
                this.troopName.text = Lang.Tran(upgradePath.troopIdentity.name);
            }

            // The labels come from the template of the level the profile holds for this path.
            // Without such a level or template, they keep whatever the prefab set.
            TroopLevelTO level = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(upgradePath.id);
            if (level != null)
            {
                var troopTemplate = Config.Shared.GetTroopById(level.troopId);
                if (troopTemplate != null)
                {
                    if (this.troopStars != null)
                    {
                        this.troopStars.SetTroop(troopTemplate);
                    }

                    if (this.levelLabel != null)
                    {
                        // The level goes into the [lvl] placeholder; for example, a level 4
                        // template gives Level 4 with the fallback text.
                        this.levelLabel.text = Lang.Tran("upgrade-trp-lvl", new Dictionary<string, string>() { { "lvl", "" + troopTemplate.level } }, "Level [lvl]");
                    }
                    if (this.powerValue != null)
                    {
                        this.powerValue.text = StringUtils.AddCommasToNumber(TroopUtils.GetTroopPower(troopTemplate));
                    }
                    if (this.powerLabel != null)
                    {
                        this.powerLabel.text = Lang.Tran("troop-info-power-title");
                    }
                    
                    if (troopClassIcon != null)
                    {
                        var troopClass = TroopUtils.GetTroopClass(troopTemplate);
                        if(troopClass != null)
                        {
                            ResourceLoader.Instance.LoadInto(this.troopClassIcon,  troopClass.icon, true);
                        }
                    }
                }
            }

            PlayerTroops troops = Session.Instance.Profile.Troops;
            var troopLevel = troops.GetTroopLevelByUpgradePathId(upgradePath.id);
            // Stored for HandleStartUpgrade, and looked up separately from the template used for
            // the labels above.
            this.troop = troops.GetOwnedTroopTemplate(upgradePath);

            var state = TroopUtils.GetTroopState(troopLevel);

            // Each block below tests its own state through HasState, so the setup for the next
            // level and the skip setup are decided independently.
            if (TroopUtils.HasState(state, TroopUtils.TroopState.StageUpgradeAvailable))
            {
                var currentLevel = TroopUtils.GetTemplate(troopLevel);
                var nextLevel = TroopUtils.GetNextLevel(currentLevel);

                //Set up the upgrade button
                if (upgradeButton != null)
                {
                    // The button shows the next level's costs and level number.
                    this.upgradeButton.SetUpgradable(nextLevel.costs, nextLevel.level, true);
                }

                //Set up the troop symbol 
                if (faceMarker != null)
                {
                    // A new troop item is added under faceMarker on every SetTroop call that
                    // reaches this point.
                    GameObject createdCollectorsButton = NGUITools.AddChild(this.faceMarker.gameObject, this.itemPrefab.gameObject);
                    TroopSelectorGridItem spriteMarker = createdCollectorsButton.GetComponent<TroopSelectorGridItem>();

                    if (spriteMarker != null)
                    {
                        spriteMarker.gameObject.transform.parent = this.faceMarker.gameObject.transform;
                        spriteMarker.Setup(this.troop, null, new TroopSelectorGridItemParameters());
                    }

                }
            }

            // While its stage runs the button finishes it: for the time left's cost, or for
            // nothing once the time has run.
            if (TroopUtils.HasState(state, TroopUtils.TroopState.IsStageUpgrading) && upgradeButton != null)
            {
                upgradeButton.SetSkip(TimeCost.GetCostForTime(TroopUtils.GetUpgradingFinishTime(troopLevel) - ServerTime.Instance.GetCurrentTime()));
            }
        }
    }

    /// <summary>
    /// A stage under way is finished. Otherwise checks the requirements of the next level, and
    /// only if they pass queues the upgrade command and closes every dialog except the bottom one.
    /// </summary>
    public void HandleStartUpgrade()
    {
        var curTroopTemplate = this.troop;
        PlayerTroops troops = Session.Instance.Profile.Troops;
        TroopLevelTO level = troops.GetTroopLevelByUpgradePathId(curTroopTemplate.troopUpgradePath_id);
        // A non-zero stage start time means a stage is under way, so the click finishes that stage
        // rather than starting another.
        if (level != null && level.upgradeStageStartTime != 0)
        {
            FinishUpgrade(level);
            return;
        }
        // The first free workshop slot takes the upgrade; with none free, the button unlocks the
        // next locked slot for its cost.
        WorkshopSlotTO[] slots = troops.GetUpgradeSlots();
        // A free slot is a non-null entry with an empty troop id, and null entries are taken as
        // locked. For example, slots [busy, null, null] give -1 here and then UnlockSlot(1).
        var slotIndex = System.Array.FindIndex(slots, slot => slot != null && string.IsNullOrEmpty(slot.troopId));
        if (slotIndex < 0)
        {
            UnlockSlot(System.Array.IndexOf(slots, null));
            return;
        }
        // The requirements are checked against the template of the next level, not the current
        // one.
        var calcNextLvlForReqCheck = TroopUtils.GetNextLevel(curTroopTemplate);
        var predicate = Requirements.GetTroopPredicate(calcNextLvlForReqCheck, Session.Instance.Profile, true, true);
        // The callback may run later. On success it enqueues the start with the slot index
        // captured above, closes every dialog but the bottom one, and then closes this one.
        predicate.Act(Requirements.CreateDefaultContext(), delegate(RequirementActionResult result)
        {
            if (result.Success)
            {
                comms.StartUpgradeTroopStageCommand.CreateAndEnqueue(curTroopTemplate, slotIndex);
                RootUI.Instance.CloseAllButBottomDialog();
                Close();
            }
        });
    }

    private void UnlockSlot(int slotIndex)
    {
        // IndexOf gave -1, so no slot is null: every slot is unlocked and every one is busy.
        if (slotIndex < 0)
        {
            BasicDialog.Show(Lang.Tran("workshop-slots-busy", "Every workshop slot is busy."));
            return;
        }
        // The unlock requirement is taken from Config.Globals.workshopSlots at the same index as
        // in the slot array. The unlock command is enqueued only on success, and this dialog stays
        // open.
        Requirements.Act(Config.Globals.workshopSlots[slotIndex], delegate(RequirementActionResult result)
        {
            if (result.Success)
            {
                comms.UnlockWorkshopSlotCommand.CreateAndEnqueue(slotIndex);
            }
        });
    }

    /// <summary>
    /// A stage whose time has run is collected; one still running is skipped for the cost of the
    /// time left.
    /// </summary>
    private void FinishUpgrade(TroopLevelTO level)
    {
        // A finished stage closes the dialog before the collect sequence starts and passes the
        // current server time to it.
        if (level.IsUpgradeStageFinished())
        {
            Close();
            comms.FinishUpgradeTroopStageCommand.StartSequence(level, ServerTime.Instance.GetCurrentTimeLong());
            return;
        }
        // The skip is priced in hard currency by TimeCost from the seconds left, which is the
        // finish time minus the current server time.
        Resource cost = ConfigUtils.CreateResource(ResourceType.HARD_CURRENCY, TimeCost.GetCostForTime(TroopUtils.GetUpgradingFinishTime(level) - ServerTime.Instance.GetCurrentTime()));
        Requirements.Act(cost, delegate(RequirementActionResult result)
        {
            if (result.Success)
            {
                // Closed first, as the skip shows the upgraded troop's dialog at once.
                Close();
                comms.PayToSkipUpgradeTroopStageCommand.StartSequence(level);
            }
        });
    }
}
