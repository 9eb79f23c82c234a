/*
 * Keeps one player's side of a world: faction, cached key buildings, builder counts, troop and
 * mana totals, per-resource storage caps, and events raised for entities the player owns. Storage
 * caps live in one dictionary where -1 means stale. The constructor registers which resource types
 * have caps, and Tick or GetResourceCap recompute stale entries by summing building templates in
 * World.Entities. The OnOwned* handlers adjust the totals, mark the affected caps stale and then
 * re-raise the matching event. Building lookups and builder counts are cached and are recomputed
 * only when the cached value is missing, removed or reset to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityOwner : EntityComponent {
  public float MaxHealthMultiplier = 1;
  /// <summary>
  /// Rises for each added unit with hp above zero and falls again when such a unit is removed.
  /// </summary>
  public int TroopCount;
  /// <summary>
  /// Running total of the mana of owned building templates, added on add and subtracted on remove.
  /// </summary>
  public int BuildingsMana;

  private FactionConfig _faction;
  /// <summary>
  /// Only types registered in the constructor have entries. An entry of -1 means the cap must be
  /// recomputed before use.
  /// </summary>
  private Dictionary<ResourceType, int> storageCaps = new Dictionary<ResourceType, int>();
  private List<ResourceTemplate> CappedResources;
  /// <summary>
  /// A value of -1 marks the builder counts as not yet computed. InvalidateBuilderCounts sets this
  /// back.
  /// </summary>
  private int numBuildersInUse = -1;
  private int numBuilders = -1;
  /// <summary>
  /// These building lookups are cached and searched again whenever the cached entity is null or
  /// IsRemoved.
  /// </summary>
  private TileEntity castle;
  private TileEntity workshop;
  private TileEntity titanBattleRoost;
  private TileEntity blacksmith;
  private TileEntity barrack;
  private TileEntity alliancePortal;
  private TileEntity combinerLab;

  public event Action<ResourceType, int> ResourceGained;
  public event Action StorageCapChanged;
  public event Action StoneCapChanged;
  public event Action<TileEntity> OwnedEntityAdded;
  public event Action<TileEntity> OwnedEntityKilled;
  public event Action<TileEntity> OwnedEntityRemoved;
  public event Action<AttackData> OwnedEntityReceivedAttack;
  public event Action<TileEntity> OwnedEntityDodgedAttack;
  public event Action<EntityBuilding> OwnedBuildingStartUpgrade;
  public event Action<EntityBuilding> OwnedBuildingFinished;
  public event Action<TroopAssignableBuilding> OutpostUpdated;

  public WorldPlayerInfo PlayerInfo { get; private set; }

  public FactionConfig Faction {
    get {
      // When DeriveFaction leaves the field null, the next access tries again.
      if (_faction == null) {
        DeriveFaction();
      }

      return _faction;
    }
  }

  /// <summary>
  /// Each cap key starts at -1, so every cap is computed the first time it is asked for.
  /// </summary>
  public EntityOwner(WorldPlayerInfo playerInfo) {
    PlayerInfo = playerInfo;

    storageCaps[ResourceType.spark] = -1;

    // This list also decides which caps Tick refreshes each frame.
    CappedResources = Config.Shared.resourceTemplates.Where(t => t != null && t.capped).ToList();
    foreach (var t in CappedResources) {
      storageCaps[t.type] = -1;
    }

    storageCaps[ResourceType.teamResource] = -1;

    var shardSparkTemplates = Config.Shared.resourceTemplates.Where(t => t != null && t.isShard).ToList();
    foreach (var shardSparkTemplate in shardSparkTemplates) {
      storageCaps[shardSparkTemplate.type] = -1;
    }
  }

  private void DeriveFaction() {
    // A faction set on PlayerInfo takes priority. Without one, the user player gets the profile
    // faction and any other owner gets the opposite faction.
    if (PlayerInfo != null && PlayerInfo.Faction != null) {
      _faction = PlayerInfo.Faction.Faction;
    }
    else if (IsUserPlayer()) {
      _faction = Session.Instance.Profile.GetFactionConfig();
    }
    else {
      _faction = Session.Instance.Profile.GetOppositeFactionConfig();
    }
  }

  public bool IsEnemy(EntityOwner other) {
    // Compares references only, so any other owner, including null, counts as an enemy.
    return other != this;
  }

  public bool IsEnemy(TileEntity entity) {
    return entity.Owner != this;
  }

  public bool IsFriendly(EntityOwner other) {
    return other == this;
  }

  public bool IsFriendly(TileEntity entity) {
    return entity.Owner == this;
  }

  public bool IsUserPlayer() {
    return PlayerInfo == World.Setup.UserPlayer;
  }

  public int CastleLevel {
    // Reports level 1 when no castle building is found.
    get { return Castle == null ? 1 : Castle.TemplateAsBuilding.level; }
  }

  public TileEntity Castle {
    get {
      if (castle == null || castle.IsRemoved) {
        castle = FindBuildingType(BuildingType.castle);
      }

      return castle;
    }
  }

  public TileEntity Workshop {
    get {
      if (workshop == null || workshop.IsRemoved) {
        workshop = FindBuildingType(BuildingType.workshop);
      }

      return workshop;
    }
  }

  public TileEntity TitanBattleRoost {
    get {
      if (titanBattleRoost == null || titanBattleRoost.IsRemoved) {
        titanBattleRoost = FindBuildingType(BuildingType.titanBattleRoost);
      }

      return titanBattleRoost;
    }
  }

  public TileEntity Blacksmith {
    get {
      if (blacksmith == null || blacksmith.IsRemoved) {
        blacksmith = FindBuildingType(BuildingType.workshop);
      }

      return blacksmith;
    }
  }

  public TileEntity Barrack {
    get {
      if (barrack == null || barrack.IsRemoved) {
        barrack = FindBuildingType(BuildingType.barrack);
      }

      return barrack;
    }
  }

  public TileEntity AlliancePortal {
    get {
      if (alliancePortal == null || alliancePortal.IsRemoved) {
        alliancePortal = FindBuildingType(BuildingType.alliancePortal);
      }

      return alliancePortal;
    }
  }

  public TileEntity CombinerLab {
    get {
      if (combinerLab == null || combinerLab.IsRemoved) {
        combinerLab = FindBuildingType(BuildingType.combinerLab);
      }

      return combinerLab;
    }
  }

  /// <summary>
  /// Walks the targetable buildings in World.Entities. The callback stores the matching entity and
  /// returns false at a match and true otherwise. Returns null when no building matches.
  /// </summary>
  private TileEntity FindBuildingType(BuildingType type) {
    TileEntity entity = null;

    World.Entities.ForEachTargetableBuilding(building => {
      if (building.TemplateAsBuilding.type == type) {
        entity = building.Entity;
        return false;
      }

      return true;
    });

    return entity;
  }

  /// <summary>
  /// With targetable false, the walk uses ForEachBuilding instead of ForEachTargetableBuilding, and
  /// every match is collected.
  /// </summary>
  private List<TileEntity> FindBuildingsOfType(BuildingType type, bool targetable) {
    var entities = new List<TileEntity>();

    if (targetable) {
      World.Entities.ForEachTargetableBuilding(building => {
        if (building.TemplateAsBuilding.type == type) {
          entities.Add(building.Entity);
        }

        return true;
      });
    }
    else {
      World.Entities.ForEachBuilding(building => {
        if (building.TemplateAsBuilding.type == type) {
          entities.Add(building.Entity);
        }

        return true;
      });
    }

    return entities;
  }

  /// <summary>Gets the number of builders in use (ie: # of builders required by building in progress).</summary>
  /// <value>The num builders in use.</value>
  public int NumBuildersInUse {
    get {
      // Sums requiresBuilder over every building with WorkInProgress. For example, two upgrades
      // that each need one builder give 2, and that value stays cached until it is invalidated.
      if (numBuildersInUse < 0) {
        numBuildersInUse = 0;
        World.Entities.ForEachBuilding(building => {
          if (building.WorkInProgress) {
            numBuildersInUse += (int) building.TemplateAsBuilding.requiresBuilder;
          }

          return true;
        });
      }

      return numBuildersInUse;
    }
  }

  public int NumBuilders {
    get {
      if (numBuilders < 0) {
        // Sums the unsigned providesBuilder over targetable buildings, then casts the total to int
        // once.
        var count = 0u;
        World.Entities.ForEachTargetableBuilding(building => {
          count += building.TemplateAsBuilding.providesBuilder;
          return true;
        });
        numBuilders = (int) count;
      }

      return numBuilders;
    }
  }

  public void InvalidateBuilderCounts() {
    numBuilders = -1;
    numBuildersInUse = -1;
  }

  /// <summary>
  /// Only types in CappedResources are refreshed here. Other registered types are recomputed when
  /// GetResourceCap finds them stale.
  /// </summary>
  public override void Tick(float deltaTime) {
    foreach (var t in CappedResources) {
      if (IsCapInvalid(t.type)) {
        RefreshStorageCap(t.type);
      }
    }
  }

  private void RefreshStorageCap(ResourceType type) {
    // Spark, team resource, combiner and shard caps come from fixed config values, not from
    // storage buildings. Only the summing path below raises StorageCapChanged.
    if (type == ResourceType.spark) {
      RefreshStoneCap();
      return;
    }

    if (type == ResourceType.teamResource) {
      storageCaps[type] = Config.Shared.globals.maximumSpark;
      return;
    }

    if (IsCombinerSpark(type)) {
      storageCaps[type] = Config.Shared.globals.maximumCombinerSpark1;
      return;
    }

    var template = ConfigUtils.GetResourceTemplateByType(type);
    if (template != null && template.isShard) {
      storageCaps[type] = Config.Shared.globals.maximumSpark;
      return;
    }

    // Adds resourceStorageAmount for each matching building that is not removed and not still
    // being built. For example, two finished 500 storages plus one under construction give 1000.
    var cap = 0;
    foreach (var entity in World.Entities.Entities) {
      var building = entity.TemplateAsBuilding;
      if (building != null && building.resourceStorageType == type && building.resourceStorageAmount > 0 &&
          !entity.IsRemoved && !entity.Building.BeingBuilt) {
        cap += building.resourceStorageAmount;
      }
    }

    storageCaps[type] = cap;

    if (StorageCapChanged != null) {
      StorageCapChanged();
    }
  }

  private void InvalidateCap(ResourceType type) {
    if (storageCaps.ContainsKey(type)) {
      storageCaps[type] = -1;
    }
  }

  private bool IsCapInvalid(ResourceType type) {
    return storageCaps.ContainsKey(type) && storageCaps[type] == -1;
  }

  /// <summary>
  /// A stale entry is recomputed here before it is returned. Types that were never registered give
  /// -1.
  /// </summary>
  public int GetResourceCap(ResourceType type) {
    if (storageCaps.ContainsKey(type)) {
      if (storageCaps[type] == -1) {
        RefreshStorageCap(type);
      }

      return storageCaps[type];
    }

    return -1;
  }

  private int GetCap(ResourceType type) {
    return storageCaps.ContainsKey(type) ? storageCaps[type] : -1;
  }

  public string GetName() {
    var name = Lang.TranWithoutDebug("name-unknown", "Unknown");
    if (this != null) {
      if (PlayerInfo != null) {
        name = PlayerInfo.Name;
      }
      else if ((Faction != null)) {
        name = Lang.TranWithoutDebug(Faction.nameSingular, null);
      }
    }

    return name;
  }

  private void RefreshStoneCap() {
    // Starts from the global stonesCap and adds extraStoneCap for each finished, non-removed
    // building. For example, 100 plus two buildings at 50 each gives 200.
    var cap = (int) Config.Shared.globals.stonesCap;
    foreach (var entity in World.Entities.Entities) {
      var building = entity.TemplateAsBuilding;
      if (building != null && building.extraStoneCap > 0 && !entity.IsRemoved && !entity.Building.BeingBuilt) {
        cap += building.extraStoneCap;
      }
    }

    storageCaps[ResourceType.spark] = cap;

    if (StoneCapChanged != null) {
      StoneCapChanged();
    }
  }

  private bool IsCombinerSpark(ResourceType type) {
    return
      type == ResourceType.combinerResource1 ||
      type == ResourceType.combinerResource2;
  }

  public void OnOwnedEntityAdded(TileEntity entity) {
    // A building adds its mana and marks its caps stale. Any other entity counts as a troop only
    // if it is a unit with positive hp.
    if (entity.Template is BuildingTemplate) {
      var building = (BuildingTemplate) entity.Template;
      BuildingsMana += building.mana;
      CheckBuildingCaps(building);
    }
    else {
      if (entity.IsUnit && entity.Template.hp > 0) {
        TroopCount++;
      }
    }

    if (OwnedEntityAdded != null) {
      OwnedEntityAdded(entity);
    }
  }

  /// <summary>
  /// Buildings that store resources mark their type stale, and buildings with extra stone cap mark
  /// the spark cap stale. Adding, removing and finishing a
  /// building each go through here.
  /// </summary>
  private void CheckBuildingCaps(BuildingTemplate building) {
    if (building.resourceStorageAmount > 0) {
      InvalidateCap(building.resourceStorageType);
    }

    if (building.extraStoneCap > 0) {
      InvalidateCap(ResourceType.spark);
    }
  }

  public void OnOwnedBuildingStartUpgrade(EntityBuilding entity) {
    if (OwnedBuildingStartUpgrade != null) {
      OwnedBuildingStartUpgrade(entity);
    }
  }

  public void OnOwnedBuildingStartRemove(EntityBuilding entity) {
    if (OwnedBuildingStartUpgrade != null) {
      OwnedBuildingStartUpgrade(entity);
    }
  }

  public void OnOwnedBuildingFinishedBuild(EntityBuilding entityBuilding) {
    var building = entityBuilding.TemplateAsBuilding;
    // The caps are marked stale again here because the cap sums skip buildings that are still
    // being built.
    CheckBuildingCaps(building);

    if (OwnedBuildingFinished != null) {
      OwnedBuildingFinished(entityBuilding);
    }
  }

  public void OnOwnedOutpostUpdated(TroopAssignableBuilding entityBuilding) {
    if (OutpostUpdated != null) {
      OutpostUpdated(entityBuilding);
    }
  }

  public void OnOwnedBuildingFinishedUpgrade(EntityBuilding entityBuilding) {
    // The event is raised for the replacing entity's building rather than the old one, and it is
    // skipped when there is no replacement.
    var building = entityBuilding.ReplacedBy;
    if (OwnedBuildingFinished != null && building != null && building.Building != null) {
      OwnedBuildingFinished(building.Building);
    }
  }

  public void OnOwnedBuildingFinishedRemove(EntityBuilding entityBuilding) {
  }

  public void OnOwnedEntityKilled(TileEntity entity) {
    if (OwnedEntityKilled != null) {
      OwnedEntityKilled(entity);
    }
  }

  public void OnOwnedEntityRemoved(TileEntity entity) {
    // Reverses the bookkeeping done in OnOwnedEntityAdded: mana is subtracted, caps are marked
    // stale and troops are decremented.
    if (entity.Template is BuildingTemplate) {
      var building = (BuildingTemplate) entity.Template;
      BuildingsMana -= building.mana;
      CheckBuildingCaps(building);
    }
    else {
      if (entity.IsUnit) {
        if (entity.Template.hp > 0) {
          TroopCount--;
        }

        // Dead units with a positive Uid are logged as a TD line with the entity id and its center
        // position to two decimals.
        if (entity.Uid > 0 && entity.Status.Dead) {
          var centerPosition = entity.CenterPosition;
          World.WorldSession.RecordLog("TD:{0} {1},{2}",
            entity.Id, centerPosition.x.ToString("0.00"), centerPosition.y.ToString("0.00")
          );
        }
      }
    }

    if (OwnedEntityRemoved != null) {
      OwnedEntityRemoved(entity);
    }
  }

  public void OnResourceGained(ResourceType type, int amount) {
    if (ResourceGained != null) {
      ResourceGained(type, amount);
    }
  }

  public void OnOwnedEntityReceivedAttack(AttackData attackData) {
    if (OwnedEntityReceivedAttack != null) {
      OwnedEntityReceivedAttack(attackData);
    }
  }

  public void OnOwnedEntityDodgedAttack(TileEntity entity) {
    if (OwnedEntityDodgedAttack != null) {
      OwnedEntityDodgedAttack(entity);
    }
  }

  public override void PopulateViewComponents(GameObject go) {
    // Adds an EntityAbilityView to the GameObject only when Abilities is null.
    if (Abilities == null) {
      go.AddComponent<EntityAbilityView>();
    }
  }
}
