/*
 * Fills a building's upgrade panel each time Populate is called for an entity: current and next
 * level, description, stat bars, a stats tooltip, the upgrade button, variant widgets, upgrade
 * time and requirement symbols. Update refreshes only the upgrade time each frame. The upgrade
 * button's click handler is wired in Start and acts on whatever entity is current. It skips or
 * finishes running work, starts an upgrade, or clears a removable obstacle, each behind a
 * requirements check. prevEntity carries the last populated entity between calls so the button
 * knows when to animate, and End clears it.
 */
using System.Collections.Generic;
using comms;
using JsonFx.Json;
using UnityEngine;
using com.torvinex.wolf.config;

public class CanvasContextUpgrade : CanvasContextBase
{
    public UILabel ItemLevelLabel;
    public UILabel NextLevelLabel;
    public GameObject NextLevelArrow;
    public UILabel ItemDescLabel;
    public UILabel TimeToComplete;
    public UpgradeButton UpgradeButton;
    public List<SimpleStatBarSymbol> StatBars;

    public CustomTextTooltipAnchor StatsTooltip;

    [Header("Variant")]
    public GameObject[] VariantNodes;
    public VariantInfo VariantInfo;
    public ButtonSymbol SwitchVariantButton;

    /// <summary>
    /// Last entity passed to Populate. The next Populate reads it to decide whether the button
    /// change is a continuation that should animate.
    /// </summary>
    TileEntity prevEntity = null;

    // Use this for initialization
    void Start () 
    {
        // Subscribed once in Start; the handler ignores the button argument and always acts on
        // CurrentEntity.
        if(UpgradeButton)
        {
            UpgradeButton.MultiButton.Clicked += (btn) =>
            {
                UpgradeButtonClicked();
            };
        }
    }
    
    public override void Populate(TileEntity entity)
    {
        base.Populate(entity);

        int itemLevel = buildingTemplate.level;
        int itemNextLevel = buildingTemplate.level + 1;

        // While a building is under construction its template is already the level being built, so
        // the labels are shifted down by one below.
        bool beingBuilt = entity.Building.BeingBuilt;

        if (NextLevelLabel)
        {
            // Example: a template at level 3 being built shows 2 → 3. Not being built, it shows 3
            // → 4, or 3 alone when there is no level 4. These adjustments are only made when
            // NextLevelLabel is assigned.
            if (beingBuilt)
            {
                itemNextLevel = itemLevel;
                itemLevel--;
            }
            else if (EntityConfigUtils.FindNextLevel<BuildingTemplate>(buildingTemplate) == null)
                itemNextLevel = 0;
        }

        PopulateUtil.Populate(ItemLevelLabel, EntityConfigUtils.GetLevelString(itemLevel));

        if (NextLevelLabel)
        {
            if (itemNextLevel > 0)
            {
                NextLevelLabel.gameObject.SetActive(true);
                NextLevelLabel.text = EntityConfigUtils.GetLevelString(itemNextLevel);
            }
            else
            {
                NextLevelLabel.gameObject.SetActive(false);
                if (NextLevelArrow != null)
                    NextLevelArrow.SetActive(false);
            }
        }

        PopulateUtil.Populate(ItemDescLabel, EntityConfigUtils.GetDesc(buildingTemplate, entity.VariantName));

        PopulateStatsBars(entity, beingBuilt);

        if(StatsTooltip)
        {
            // The tooltip prefab is loaded from config only when none is assigned, so the load
            // happens at most once per anchor.
            if (StatsTooltip.ToolTipPrefab == null)
            {
                var protPrefab = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.statTooltipPrefab);
                if (protPrefab != null)
                    StatsTooltip.ToolTipPrefab = protPrefab.GetComponent<Tooltip>();
            }
            var settings = new EntityStatSettings();
            settings.Entity = entity;
            var stats = EntityStatDisplayUtils.GenerateStats(buildingTemplate, settings);

            EntityStatDisplayUtils.UnrollSubStats(stats);

            string statsString;
            // During construction only the current stats are listed; otherwise current and
            // next-level stats are combined for comparison.
            if (beingBuilt)
            {
                statsString = EntityStatDisplayUtils.CombinedStatsString(stats, null);
            }
            else
            {
                var nextStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindNextLevel<BuildingTemplate>(buildingTemplate), settings);
                EntityStatDisplayUtils.UnrollSubStats(nextStats);

                statsString = EntityStatDisplayUtils.CombinedStatsString(stats, nextStats);
            }

            StatsTooltip.Set(Lang.Tran("stats-stats", "Stats"), statsString);
        }

        // Animate only when repopulating the same entity, or the entity that replaced the previous
        // one, such as after an upgrade swaps the tile entity. A fresh panel gets no animation.
        bool animated = (prevEntity != null && (prevEntity == entity || prevEntity.Building.ReplacedBy == entity));
        UpdateUpgradeButton(animated);

        UpdateVariantUI();

        UpdateUpgradeTime();
        
        // Stored after the animated check so that check compares against the previous call.
        prevEntity = entity;

        if (UpgradeButton != null)
        {
            var reqSym = UpgradeButton.GetComponent<RequirementSymbol>();
            SetRequirements(reqSym);
        }
        if (TimeToComplete != null)
        {
            var timeSym = TimeToComplete.GetComponent<RequirementSymbol>();
            SetRequirements(timeSym);
        }
    }

    /// <summary>
    /// Drives a requirement symbol from the current building state. While work is running, the
    /// symbol is reset. Otherwise it shows the next level's requirements, or the obstacle's own
    /// template requirements when there is no next level. When neither applies, an always-false
    /// predicate labelled "Max level" marks the step as unavailable.
    /// </summary>
    void SetRequirements(RequirementSymbol reqSym)
    {
        if (reqSym != null && CurrentEntity != null)
        {
            var building = CurrentEntity.Building;
            if (building != null)
            {
                if (!building.WorkInProgress)
                {
                    var next = building.FindNextLevel();
                    if (next != null)
                    {
                        var reqCxt = new RequirementContext(Session.Instance.Profile, next);
                        var predicate = Requirements.GetBuildingPredicate(next, reqCxt.Profile);

                        reqSym.SetRequirements(predicate, true, true);
                    }
                    else if (building.IsRemovableObstacle())
                    {
                        var reqCxt = new RequirementContext(Session.Instance.Profile, buildingTemplate);
                        var predicate = Requirements.GetBuildingPredicate(buildingTemplate, reqCxt.Profile);

                        reqSym.SetRequirements(predicate, true, true);
                    }
                    else
                    {
                        var falsePredicate = new FalseDummyPredicate(Lang.Tran("upgrade-maxlevel", "Max level"), null);
                        reqSym.SetRequirements(falsePredicate, true, true);
                    }
                }
                else
                {
                    reqSym.ResetRequirements();
                }
            }
        }
    }
    
	/// <summary>
	/// Called every frame so the time label follows changes in the building's work state and next
	/// level.
	/// </summary>
	protected virtual void Update () 
    {
        if (CurrentEntity != null)
        {
            UpdateUpgradeTime();
        }
	}

    void UpdateUpgradeButton(bool animated)
    {
        if (UpgradeButton != null)
        {
            if (CurrentEntity != null)
            {
                UpgradeButton.UpdateForBuilding(CurrentEntity.Building, animated);
            }
        }
    }

    /// <summary>
    /// Shows how long the next upgrade takes. The label is empty while work is running or when
    /// there is no next level, because both leave seconds at 0.
    /// </summary>
    void UpdateUpgradeTime()
    {
        if (TimeToComplete && CurrentEntity != null)
        {
            int seconds = 0;
            string timeKey = "timeToUpgrade";
            var eb = CurrentEntity.Building;
            if (eb.WorkInProgress)
            {
                timeKey = "timeLeftToUpgrade";
                seconds = 0; // 0 forces the text to be empty
            }
            else
            {
                var nextLevel = eb.FindNextLevel();
                if (nextLevel != null)
                    seconds = nextLevel.upgradeSecs;
            }
            if (seconds > 0)
            {
                TimeToComplete.text = Lang.Tran(timeKey, new Dictionary<string, string>() {{ "time", DateUtils.CreateFriendlyTimeSpanString(seconds, string.Empty) }});
            }
            else
                TimeToComplete.text = string.Empty;
        }
    }

    void UpdateVariantUI()
    {
        // Variant widgets show only when the building template defines at least one variant.
        bool hasVariant = CurrentEntity != null && CurrentEntity.TemplateAsBuilding != null && CurrentEntity.TemplateAsBuilding.variants.Length > 0;

        GameObjectUtils.SetAllActive(hasVariant, VariantNodes);

        if(hasVariant && VariantInfo != null)
        {
            VariantInfo.Setup(CurrentEntity.Variant);
        }
    }

    /// <summary>
    /// Entry point for the upgrade button. Subclasses override it to divert to other pages.
    /// </summary>
    public virtual void UpgradeButtonClicked()
    {
        if (CurrentEntity == null || CurrentEntity.IsRemoved)
            return;

        WorldView.Current.Camera.StopZooming();

        var building = CurrentEntity.Building;
        Logger.InfoCh("UI", "Upgrade button clicked upgrading = " + building.WorkInProgress);

        // While work is running, the button either pays premium currency to skip the remaining
        // time or, once no time remains, finishes the work for free.
        if (building.WorkInProgress)
        {
            if(building.GetTimeRemainingToFinish().TotalSeconds > 0)
            {
                Resource cost = ConfigUtils.CreateResource(ResourceType.PremiumCurrency, building.GetSkipWorkCost());
                // After a successful payment, the skip command is started and the panel closes. A
                // cancelled payment only logs and leaves the panel open; any other failure closes
                // it.
                Requirements.Act(cost, (result) =>
                    {
                        if (result.Success)
                        {
                            (new PayToSkipBuildingWorkCommand(building, null)).StartSequence();
                            UpdateUpgradeButton(false);
                            End();
                        }
                        else 
                        {
                            if (result.Cancelled)
                                Logger.InfoCh("UI", "Failed requirements for " + JsonWriter.Serialize(cost));
                            else
                                End();
                        }
                    });
            }
            else
            {
                (new FinishBuildingWorkCommand(building)).StartSequence();
                UpdateUpgradeButton(false);
                End();
            }
        }
        else
        {
            // With no running work, the button starts the next level's upgrade, or clears a
            // removable obstacle when no next level exists. At max level without an obstacle,
            // nothing happens.
            var upgrade = building.FindNextLevel();
            if (upgrade != null)
            {
                // On success the upgrade command is queued and the button is refreshed with
                // animation; the panel stays open. A failure that isn't a cancel closes the panel.
                Requirements.Act(upgrade, (result) =>
                    {
                        if (result.Success)
                        {
                            StartUpgradeBuildingCommand.CreateAndEnqueue(building, upgrade);
                            UpdateUpgradeButton(true);
                        }
                        else
                            if (!result.Cancelled) End();
                    }, 1);
            }
            else if (building.IsRemovableObstacle())
            {
                Requirements.Act(building.TemplateAsBuilding, (result) =>
                    {
                        if (result.Success)
                        {
                            StartUpgradeBuildingCommand.CreateAndEnqueue(building);
                            UpdateUpgradeButton(true);
                        }
                        else
                            if (!result.Cancelled) End();
                    }, 1);
            }
        }
    }

    public void SwitchVariantButtonClicked()
    {
        if(CurrentEntity != null && CurrentEntity.Building != null)
        {
            VariantSelectionDialog dialog = VariantSelectionDialog.Show(CurrentEntity.Building);
            // The panel repopulates when the variant dialog closes, so a newly chosen variant's
            // description and stats appear.
            dialog.Closed += (obj) => {
                Populate(CurrentEntity);
            };
        }
    }

    public void ObstacleCloseClicked()
    {
        End();
    }

    protected override void End()
    {
        // Cleared so the next opening of the panel does not animate against a stale entity.
        prevEntity = null;
        
        base.End();
    }

    /// <summary>
    /// Under construction, the bars show the template's plain stats. Otherwise they show the
    /// upgrade comparison, with sub-stats unrolled into separate bars.
    /// </summary>
    void PopulateStatsBars(TileEntity entity, bool beingConstructed)
    {
        if (StatBars != null)
        {
            var settings = new EntityStatSettings();
            settings.SubstatDisplay = EntityStatSettings.SubStateDisplayType.Unroll;
            settings.Entity = entity;

            if (beingConstructed)
                SimpleStatBarSymbol.PopulateStats(StatBars, buildingTemplate, settings);
            else
                SimpleStatBarSymbol.PopulateUpgradeStats(StatBars, buildingTemplate, settings);
        }
    }
}
