/*
 * Holds the whole game configuration: a few single section objects plus many arrays of templates,
 * read from and written to a keyed stream with keys 3 to 65 after whatever the WolfConfig base
 * handles. Each Get...ById method builds an ArrayByIdCache over one array the first time it is
 * called. It rebuilds that cache when the cache is missing or IsValidFor rejects the current
 * array, which ties lookups to whichever array ReadKey last assigned. Other config items reach
 * these lookups through GetDb<GameConfig>() in their property getters. A lookup returns null for a
 * null id, for an unknown id, and for entries skipped while indexing.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Serialization happens only through ReadKey and Write. The ById caches are private derived
	/// state and are never written.
	/// </summary>
	public class GameConfig : WolfConfig {

		// Members
		public Globals globals;
		public UiConfig uiConfig;
		public BattleConfig battleConfig;
		public FeatureConfig feature;
		public LeaderboardConfig leaderboardConfig;
		public SpaceBridgeConfig spaceBridge;
		public VFXNodeConfig vfxNodeConfig;
		/// <summary>
		/// Every array starts empty rather than null, so a lookup or a Write on a new GameConfig
		/// works before any data is read. ReadKey replaces the whole array when its key arrives.
		/// </summary>
		public TimeCost[] timeCosts = new TimeCost[0];
		/// <summary>
		/// Shares the TimeCost element type with timeCosts but is read from key 11 instead of 10.
		/// </summary>
		public TimeCost[] returnTimeCosts = new TimeCost[0];
		public UnityAsset[] unityAssets = new UnityAsset[0];
		public UnityAssetBundle[] unityAssetBundles = new UnityAssetBundle[0];
		public ScalingSprite[] scalingSprites = new ScalingSprite[0];
		public AssetPoolConfig[] pools = new AssetPoolConfig[0];
		/// <summary>
		/// Typed to the base RequirementTemplate, so its entries can be subclasses such as
		/// FactionRequirement or FreeBuilderRequirement.
		/// </summary>
		public RequirementTemplate[] requirements = new RequirementTemplate[0];
		public TroopTemplate[] troops = new TroopTemplate[0];
		public TroopUpgradePath[] troopUpgradePaths = new TroopUpgradePath[0];
		public TroopIdentityTemplate[] troopIdentities = new TroopIdentityTemplate[0];
		public TroopClass[] troopClasses = new TroopClass[0];
		/// <summary>
		/// troopUpgradeLimits is kept only as an array, as are timeCosts, returnTimeCosts,
		/// buildingInfoTemplates, characterTemplates, resourceTemplates, playerLevels, perks and
		/// faqCategories. No by-id lookup in this class covers them, so finding an entry means
		/// scanning the array.
		/// </summary>
		public TroopUpgradeLimit[] troopUpgradeLimits = new TroopUpgradeLimit[0];
		public SpaceshipRoom[] spaceshipRooms = new SpaceshipRoom[0];
		public BuildingTemplate[] buildings = new BuildingTemplate[0];
		public BuildingUpgradePath[] buildingUpgradePaths = new BuildingUpgradePath[0];
		public BuildingInfoTemplate[] buildingInfoTemplates = new BuildingInfoTemplate[0];
		public ShuttleTemplate[] shuttleTemplates = new ShuttleTemplate[0];
		public CombinerIdentity[] combinerIdentities = new CombinerIdentity[0];
		public CombinerLevelTemplate[] combinerLevelTemplates = new CombinerLevelTemplate[0];
		public AbilityTemplate[] abilities = new AbilityTemplate[0];
		public EffectTemplate[] effects = new EffectTemplate[0];
		public TechniqueTemplate[] techniques = new TechniqueTemplate[0];
		public ProjectileTemplate[] projectiles = new ProjectileTemplate[0];
		public AttachmentTemplate[] attachments = new AttachmentTemplate[0];
		public CharacterTemplate[] characterTemplates = new CharacterTemplate[0];
		public BattleBoost[] boosts = new BattleBoost[0];
		public ResourceTemplate[] resourceTemplates = new ResourceTemplate[0];
		public StatTemplate[] statTemplates = new StatTemplate[0];
		public FactionConfig[] factionConfigs = new FactionConfig[0];
		public AvatarTemplate[] avatars = new AvatarTemplate[0];
		public FlagColour[] flagColours = new FlagColour[0];
		public PlayerLevel[] playerLevels = new PlayerLevel[0];
		public PlayerSwitch[] playerSwitches = new PlayerSwitch[0];
		public QuestTemplate[] quests = new QuestTemplate[0];
		public CanvasConfig[] canvases = new CanvasConfig[0];
		public CanvasLayoutConfig[] canvasLayouts = new CanvasLayoutConfig[0];
		public CampaignGroup[] campaignGroups = new CampaignGroup[0];
		public CampaignNode[] campaignNodes = new CampaignNode[0];
		public CampaignLevel[] campaignLevels = new CampaignLevel[0];
		public BattleZoneTemplate[] battleZoneConfigs = new BattleZoneTemplate[0];
		public EventBattleZoneTemplate[] eventBattleZoneConfigs = new EventBattleZoneTemplate[0];
		public ShopCategory[] shopCategories = new ShopCategory[0];
		public ShopChestItem[] shopChests = new ShopChestItem[0];
		public ClientChestTemplate[] clientChests = new ClientChestTemplate[0];
		public InAppPurchaseSku[] inAppPurchaseSkus = new InAppPurchaseSku[0];
		public InAppPurchaseBundle[] inAppPurchaseBundles = new InAppPurchaseBundle[0];
		public InAppPurchaseTimeline[] inAppPurchaseBundleTimelines = new InAppPurchaseTimeline[0];
		public InAppPurchaseTimelineStep[] inAppPurchaseBundleTimelineSteps = new InAppPurchaseTimelineStep[0];
		public AllianceRole[] allianceRoleConfigs = new AllianceRole[0];
		public AllianceProjectTemplate[] allianceProjects = new AllianceProjectTemplate[0];
		public LeagueLevelConfig[] leagueLevelConfigs = new LeagueLevelConfig[0];
		public ContestTemplate[] contests = new ContestTemplate[0];
		public PerkTemplate[] perks = new PerkTemplate[0];
		public FaqCategory[] faqCategories = new FaqCategory[0];
		public ClientFeature[] clientFeatures = new ClientFeature[0];
		public Yodo1Config[] yodo1Configs = new Yodo1Config[0];
		/// <summary>
		/// One cache per indexed array, null until the matching lookup first runs. Only the
		/// matching Get...ById method assigns it.
		/// </summary>
		private ArrayByIdCache unityAssetsById;
		private ArrayByIdCache unityAssetBundlesById;
		private ArrayByIdCache scalingSpritesById;
		private ArrayByIdCache poolsById;
		private ArrayByIdCache requirementsById;
		private ArrayByIdCache troopsById;
		private ArrayByIdCache troopUpgradePathsById;
		private ArrayByIdCache troopIdentitiesById;
		private ArrayByIdCache troopClassesById;
		private ArrayByIdCache spaceshipRoomsById;
		private ArrayByIdCache buildingsById;
		private ArrayByIdCache buildingUpgradePathsById;
		private ArrayByIdCache shuttleTemplatesById;
		private ArrayByIdCache combinerIdentitiesById;
		private ArrayByIdCache combinerLevelTemplatesById;
		private ArrayByIdCache abilitiesById;
		private ArrayByIdCache effectsById;
		private ArrayByIdCache techniquesById;
		private ArrayByIdCache projectilesById;
		private ArrayByIdCache attachmentsById;
		private ArrayByIdCache boostsById;
		private ArrayByIdCache statTemplatesById;
		private ArrayByIdCache factionConfigsById;
		private ArrayByIdCache avatarsById;
		private ArrayByIdCache flagColoursById;
		private ArrayByIdCache playerSwitchesById;
		private ArrayByIdCache questsById;
		private ArrayByIdCache canvasesById;
		private ArrayByIdCache canvasLayoutsById;
		private ArrayByIdCache campaignGroupsById;
		private ArrayByIdCache campaignNodesById;
		private ArrayByIdCache campaignLevelsById;
		private ArrayByIdCache battleZoneConfigsById;
		private ArrayByIdCache eventBattleZoneConfigsById;
		private ArrayByIdCache shopCategoriesById;
		private ArrayByIdCache shopChestsById;
		private ArrayByIdCache clientChestsById;
		private ArrayByIdCache inAppPurchaseSkusById;
		private ArrayByIdCache inAppPurchaseBundlesById;
		private ArrayByIdCache inAppPurchaseBundleTimelinesById;
		private ArrayByIdCache inAppPurchaseBundleTimelineStepsById;
		private ArrayByIdCache allianceRoleConfigsById;
		private ArrayByIdCache allianceProjectsById;
		private ArrayByIdCache leagueLevelConfigsById;
		private ArrayByIdCache contestsById;
		private ArrayByIdCache clientFeaturesById;
		private ArrayByIdCache yodo1ConfigsById;

		/// <summary>
		/// The constructor builds nothing: the arrays come from their field initializers and the
		/// caches from each first lookup.
		/// </summary>
		public GameConfig()
		{
		}

		/// <summary>
		/// Returns the UnityAsset whose id equals the argument, or null. It backs FaqCategory.image
		/// and FeedbackItem.vfx. Example: if unityAssets holds asset A with id "x" and asset B with
		/// a null id, the first call indexes only A. A lookup of "x" then returns A, and B can
		/// never be returned.
		/// </summary>
		public UnityAsset GetUnityAssetById(string id)
		{
			// The null test must come first, because IsValidFor can only be called on a cache that
			// exists. Short-circuit evaluation guarantees this order.
			if (unityAssetsById == null || !unityAssetsById.IsValidFor(unityAssets)) {
				// The new cache is given the array it will index and that array's length. Later
				// calls pass the current array to IsValidFor to decide whether this cache can be
				// reused.
				unityAssetsById = new ArrayByIdCache(unityAssets, unityAssets.Length);
				foreach (var item in unityAssets) {
					// Null slots and entries with a null id are skipped, because neither can act
					// as a key.
					if (item != null && item.id != null) {
						// Every non-null id is assigned through the indexer, so if two entries
						// share an id, ArrayByIdCache decides which one remains.
						unityAssetsById[item.id] = item;
					}
				}
			}
			object result;
			// A null id returns null before TryGetValue is reached. An id with no entry also
			// returns null, so a caller cannot tell the two cases apart.
			if (id != null && unityAssetsById.TryGetValue(id, out result)) {
				// The cache stores values as object, so each hit is cast back to the element type.
				return (UnityAsset)result;
			}
			return null;
		}

		/// <summary>
		/// Same build-then-lookup steps as GetUnityAssetById, but over unityAssetBundles with its
		/// own cache, so rebuilding one index never touches the other.
		/// </summary>
		public UnityAssetBundle GetUnityAssetBundleById(string id)
		{
			if (unityAssetBundlesById == null || !unityAssetBundlesById.IsValidFor(unityAssetBundles)) {
				unityAssetBundlesById = new ArrayByIdCache(unityAssetBundles, unityAssetBundles.Length);
				foreach (var item in unityAssetBundles) {
					if (item != null && item.id != null) {
						unityAssetBundlesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && unityAssetBundlesById.TryGetValue(id, out result)) {
				return (UnityAssetBundle)result;
			}
			return null;
		}

		/// <summary>
		/// Backs FactionScalingSprite.sprite. It indexes scalingSprites, which ReadKey fills from
		/// key 14.
		/// </summary>
		public ScalingSprite GetScalingSpriteById(string id)
		{
			if (scalingSpritesById == null || !scalingSpritesById.IsValidFor(scalingSprites)) {
				scalingSpritesById = new ArrayByIdCache(scalingSprites, scalingSprites.Length);
				foreach (var item in scalingSprites) {
					if (item != null && item.id != null) {
						scalingSpritesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && scalingSpritesById.TryGetValue(id, out result)) {
				return (ScalingSprite)result;
			}
			return null;
		}

		/// <summary>
		/// Backs FeedbackItem.vfxPool. It searches pools, filled from key 15, by
		/// AssetPoolConfig.id.
		/// </summary>
		public AssetPoolConfig GetPoolById(string id)
		{
			if (poolsById == null || !poolsById.IsValidFor(pools)) {
				poolsById = new ArrayByIdCache(pools, pools.Length);
				foreach (var item in pools) {
					if (item != null && item.id != null) {
						poolsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && poolsById.TryGetValue(id, out result)) {
				return (AssetPoolConfig)result;
			}
			return null;
		}

		/// <summary>
		/// Indexes the requirements array read from key 16, so the result can be any
		/// RequirementTemplate subclass. A caller must cast further to reach fields such as
		/// faction_id or numberOfBuilders.
		/// </summary>
		public RequirementTemplate GetRequirementById(string id)
		{
			if (requirementsById == null || !requirementsById.IsValidFor(requirements)) {
				requirementsById = new ArrayByIdCache(requirements, requirements.Length);
				foreach (var item in requirements) {
					if (item != null && item.id != null) {
						requirementsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && requirementsById.TryGetValue(id, out result)) {
				return (RequirementTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Entries in troops come from key 17 through EntityTemplate.ReadAndCreate, but the lookup
		/// uses only their id field.
		/// </summary>
		public TroopTemplate GetTroopById(string id)
		{
			if (troopsById == null || !troopsById.IsValidFor(troops)) {
				troopsById = new ArrayByIdCache(troops, troops.Length);
				foreach (var item in troops) {
					if (item != null && item.id != null) {
						troopsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && troopsById.TryGetValue(id, out result)) {
				return (TroopTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Keeps a cache for troopUpgradePaths (key 18) apart from troopsById, so this lookup never
		/// rebuilds the troop index.
		/// </summary>
		public TroopUpgradePath GetTroopUpgradePathById(string id)
		{
			if (troopUpgradePathsById == null || !troopUpgradePathsById.IsValidFor(troopUpgradePaths)) {
				troopUpgradePathsById = new ArrayByIdCache(troopUpgradePaths, troopUpgradePaths.Length);
				foreach (var item in troopUpgradePaths) {
					if (item != null && item.id != null) {
						troopUpgradePathsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && troopUpgradePathsById.TryGetValue(id, out result)) {
				return (TroopUpgradePath)result;
			}
			return null;
		}

		/// <summary>
		/// The first call costs a full pass over troopIdentities (key 19) to build the cache. Later
		/// calls with the same array cost one TryGetValue each.
		/// </summary>
		public TroopIdentityTemplate GetTroopIdentityById(string id)
		{
			if (troopIdentitiesById == null || !troopIdentitiesById.IsValidFor(troopIdentities)) {
				troopIdentitiesById = new ArrayByIdCache(troopIdentities, troopIdentities.Length);
				foreach (var item in troopIdentities) {
					if (item != null && item.id != null) {
						troopIdentitiesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && troopIdentitiesById.TryGetValue(id, out result)) {
				return (TroopIdentityTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches troopClasses, filled from key 20, by TroopClass.id.
		/// </summary>
		public TroopClass GetTroopClassById(string id)
		{
			if (troopClassesById == null || !troopClassesById.IsValidFor(troopClasses)) {
				troopClassesById = new ArrayByIdCache(troopClasses, troopClasses.Length);
				foreach (var item in troopClasses) {
					if (item != null && item.id != null) {
						troopClassesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && troopClassesById.TryGetValue(id, out result)) {
				return (TroopClass)result;
			}
			return null;
		}

		/// <summary>
		/// Searches spaceshipRooms, filled from key 22. Key 21 between them has no lookup here.
		/// </summary>
		public SpaceshipRoom GetSpaceshipRoomById(string id)
		{
			if (spaceshipRoomsById == null || !spaceshipRoomsById.IsValidFor(spaceshipRooms)) {
				spaceshipRoomsById = new ArrayByIdCache(spaceshipRooms, spaceshipRooms.Length);
				foreach (var item in spaceshipRooms) {
					if (item != null && item.id != null) {
						spaceshipRoomsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && spaceshipRoomsById.TryGetValue(id, out result)) {
				return (SpaceshipRoom)result;
			}
			return null;
		}

		/// <summary>
		/// Entries come from key 23 through EntityTemplate.ReadAndCreate. An entry whose id is null
		/// stays in the array but cannot be found through this lookup.
		/// </summary>
		public BuildingTemplate GetBuildingById(string id)
		{
			if (buildingsById == null || !buildingsById.IsValidFor(buildings)) {
				buildingsById = new ArrayByIdCache(buildings, buildings.Length);
				foreach (var item in buildings) {
					if (item != null && item.id != null) {
						buildingsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && buildingsById.TryGetValue(id, out result)) {
				return (BuildingTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Indexes buildingUpgradePaths from key 24, separately from buildingsById. A building and
		/// its upgrade path may share an id without clashing.
		/// </summary>
		public BuildingUpgradePath GetBuildingUpgradePathById(string id)
		{
			if (buildingUpgradePathsById == null || !buildingUpgradePathsById.IsValidFor(buildingUpgradePaths)) {
				buildingUpgradePathsById = new ArrayByIdCache(buildingUpgradePaths, buildingUpgradePaths.Length);
				foreach (var item in buildingUpgradePaths) {
					if (item != null && item.id != null) {
						buildingUpgradePathsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && buildingUpgradePathsById.TryGetValue(id, out result)) {
				return (BuildingUpgradePath)result;
			}
			return null;
		}

		/// <summary>
		/// Searches shuttleTemplates, filled from key 26. Key 25, buildingInfoTemplates, is not
		/// indexed.
		/// </summary>
		public ShuttleTemplate GetShuttleTemplateById(string id)
		{
			if (shuttleTemplatesById == null || !shuttleTemplatesById.IsValidFor(shuttleTemplates)) {
				shuttleTemplatesById = new ArrayByIdCache(shuttleTemplates, shuttleTemplates.Length);
				foreach (var item in shuttleTemplates) {
					if (item != null && item.id != null) {
						shuttleTemplatesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && shuttleTemplatesById.TryGetValue(id, out result)) {
				return (ShuttleTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches combinerIdentities, filled from key 27, with its own cache apart from the
		/// combiner level templates.
		/// </summary>
		public CombinerIdentity GetCombinerIdentityById(string id)
		{
			if (combinerIdentitiesById == null || !combinerIdentitiesById.IsValidFor(combinerIdentities)) {
				combinerIdentitiesById = new ArrayByIdCache(combinerIdentities, combinerIdentities.Length);
				foreach (var item in combinerIdentities) {
					if (item != null && item.id != null) {
						combinerIdentitiesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && combinerIdentitiesById.TryGetValue(id, out result)) {
				return (CombinerIdentity)result;
			}
			return null;
		}

		/// <summary>
		/// combinerLevelTemplates (key 28) is read through EntityTemplate.ReadAndCreate like troops
		/// and buildings, yet it is indexed in the same plain way.
		/// </summary>
		public CombinerLevelTemplate GetCombinerLevelTemplateById(string id)
		{
			if (combinerLevelTemplatesById == null || !combinerLevelTemplatesById.IsValidFor(combinerLevelTemplates)) {
				combinerLevelTemplatesById = new ArrayByIdCache(combinerLevelTemplates, combinerLevelTemplates.Length);
				foreach (var item in combinerLevelTemplates) {
					if (item != null && item.id != null) {
						combinerLevelTemplatesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && combinerLevelTemplatesById.TryGetValue(id, out result)) {
				return (CombinerLevelTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches abilities, read from key 29 with AbilityTemplate.ReadAndCreate, so the returned
		/// AbilityTemplate can be a subclass instance.
		/// </summary>
		public AbilityTemplate GetAbilityById(string id)
		{
			if (abilitiesById == null || !abilitiesById.IsValidFor(abilities)) {
				abilitiesById = new ArrayByIdCache(abilities, abilities.Length);
				foreach (var item in abilities) {
					if (item != null && item.id != null) {
						abilitiesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && abilitiesById.TryGetValue(id, out result)) {
				return (AbilityTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches effects, filled from key 30 without a factory.
		/// </summary>
		public EffectTemplate GetEffectTemplateById(string id)
		{
			if (effectsById == null || !effectsById.IsValidFor(effects)) {
				effectsById = new ArrayByIdCache(effects, effects.Length);
				foreach (var item in effects) {
					if (item != null && item.id != null) {
						effectsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && effectsById.TryGetValue(id, out result)) {
				return (EffectTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches techniques, read from key 31 with TechniqueTemplate.ReadAndCreate.
		/// </summary>
		public TechniqueTemplate GetTechniqueTemplateById(string id)
		{
			if (techniquesById == null || !techniquesById.IsValidFor(techniques)) {
				techniquesById = new ArrayByIdCache(techniques, techniques.Length);
				foreach (var item in techniques) {
					if (item != null && item.id != null) {
						techniquesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && techniquesById.TryGetValue(id, out result)) {
				return (TechniqueTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches projectiles, read from key 32 through EntityTemplate.ReadAndCreate.
		/// </summary>
		public ProjectileTemplate GetProjectileTemplateById(string id)
		{
			if (projectilesById == null || !projectilesById.IsValidFor(projectiles)) {
				projectilesById = new ArrayByIdCache(projectiles, projectiles.Length);
				foreach (var item in projectiles) {
					if (item != null && item.id != null) {
						projectilesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && projectilesById.TryGetValue(id, out result)) {
				return (ProjectileTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches attachments, filled from key 33. Key 34, characterTemplates, has no lookup.
		/// </summary>
		public AttachmentTemplate GetAttachmentById(string id)
		{
			if (attachmentsById == null || !attachmentsById.IsValidFor(attachments)) {
				attachmentsById = new ArrayByIdCache(attachments, attachments.Length);
				foreach (var item in attachments) {
					if (item != null && item.id != null) {
						attachmentsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && attachmentsById.TryGetValue(id, out result)) {
				return (AttachmentTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Returns a BattleBoost from boosts (key 35). The method name and the cache field use
		/// "boost", while the element type is BattleBoost.
		/// </summary>
		public BattleBoost GetBoostById(string id)
		{
			if (boostsById == null || !boostsById.IsValidFor(boosts)) {
				boostsById = new ArrayByIdCache(boosts, boosts.Length);
				foreach (var item in boosts) {
					if (item != null && item.id != null) {
						boostsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && boostsById.TryGetValue(id, out result)) {
				return (BattleBoost)result;
			}
			return null;
		}

		/// <summary>
		/// Searches statTemplates, filled from key 37. Key 36, resourceTemplates, has no lookup.
		/// </summary>
		public StatTemplate GetStatTemplateById(string id)
		{
			if (statTemplatesById == null || !statTemplatesById.IsValidFor(statTemplates)) {
				statTemplatesById = new ArrayByIdCache(statTemplates, statTemplates.Length);
				foreach (var item in statTemplates) {
					if (item != null && item.id != null) {
						statTemplatesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && statTemplatesById.TryGetValue(id, out result)) {
				return (StatTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Backs FactionRequirement.faction and FactionScalingSprite.faction. If factionConfigs
		/// (key 38) has no entry for a given faction_id, that item's faction stays null.
		/// </summary>
		public FactionConfig GetFactionConfigById(string id)
		{
			if (factionConfigsById == null || !factionConfigsById.IsValidFor(factionConfigs)) {
				factionConfigsById = new ArrayByIdCache(factionConfigs, factionConfigs.Length);
				foreach (var item in factionConfigs) {
					if (item != null && item.id != null) {
						factionConfigsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && factionConfigsById.TryGetValue(id, out result)) {
				return (FactionConfig)result;
			}
			return null;
		}

		/// <summary>
		/// Searches avatars, filled from key 39.
		/// </summary>
		public AvatarTemplate GetAvatarById(string id)
		{
			if (avatarsById == null || !avatarsById.IsValidFor(avatars)) {
				avatarsById = new ArrayByIdCache(avatars, avatars.Length);
				foreach (var item in avatars) {
					if (item != null && item.id != null) {
						avatarsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && avatarsById.TryGetValue(id, out result)) {
				return (AvatarTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Indexes flagColours from key 40 by FlagColour.id, the string each FlagColour reads from
		/// its own key 1.
		/// </summary>
		public FlagColour GetFlagColourById(string id)
		{
			if (flagColoursById == null || !flagColoursById.IsValidFor(flagColours)) {
				flagColoursById = new ArrayByIdCache(flagColours, flagColours.Length);
				foreach (var item in flagColours) {
					if (item != null && item.id != null) {
						flagColoursById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && flagColoursById.TryGetValue(id, out result)) {
				return (FlagColour)result;
			}
			return null;
		}

		/// <summary>
		/// Searches playerSwitches, filled from key 42. Key 41, playerLevels, has no lookup.
		/// </summary>
		public PlayerSwitch GetPlayerSwitcheById(string id)
		{
			if (playerSwitchesById == null || !playerSwitchesById.IsValidFor(playerSwitches)) {
				playerSwitchesById = new ArrayByIdCache(playerSwitches, playerSwitches.Length);
				foreach (var item in playerSwitches) {
					if (item != null && item.id != null) {
						playerSwitchesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && playerSwitchesById.TryGetValue(id, out result)) {
				return (PlayerSwitch)result;
			}
			return null;
		}

		/// <summary>
		/// Searches quests, read from key 43 with QuestTemplate.ReadAndCreate.
		/// </summary>
		public QuestTemplate GetQuestById(string id)
		{
			if (questsById == null || !questsById.IsValidFor(quests)) {
				questsById = new ArrayByIdCache(quests, quests.Length);
				foreach (var item in quests) {
					if (item != null && item.id != null) {
						questsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && questsById.TryGetValue(id, out result)) {
				return (QuestTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Returns a CanvasConfig from canvases (key 44).
		/// </summary>
		public CanvasConfig GetCanvaseById(string id)
		{
			if (canvasesById == null || !canvasesById.IsValidFor(canvases)) {
				canvasesById = new ArrayByIdCache(canvases, canvases.Length);
				foreach (var item in canvases) {
					if (item != null && item.id != null) {
						canvasesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && canvasesById.TryGetValue(id, out result)) {
				return (CanvasConfig)result;
			}
			return null;
		}

		/// <summary>
		/// Searches canvasLayouts (key 45), with a cache kept separate from the canvases index.
		/// </summary>
		public CanvasLayoutConfig GetCanvasLayoutById(string id)
		{
			if (canvasLayoutsById == null || !canvasLayoutsById.IsValidFor(canvasLayouts)) {
				canvasLayoutsById = new ArrayByIdCache(canvasLayouts, canvasLayouts.Length);
				foreach (var item in canvasLayouts) {
					if (item != null && item.id != null) {
						canvasLayoutsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && canvasLayoutsById.TryGetValue(id, out result)) {
				return (CanvasLayoutConfig)result;
			}
			return null;
		}

		/// <summary>
		/// Searches campaignGroups, filled from key 46.
		/// </summary>
		public CampaignGroup GetCampaignGroupById(string id)
		{
			if (campaignGroupsById == null || !campaignGroupsById.IsValidFor(campaignGroups)) {
				campaignGroupsById = new ArrayByIdCache(campaignGroups, campaignGroups.Length);
				foreach (var item in campaignGroups) {
					if (item != null && item.id != null) {
						campaignGroupsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && campaignGroupsById.TryGetValue(id, out result)) {
				return (CampaignGroup)result;
			}
			return null;
		}

		/// <summary>
		/// Searches campaignNodes, filled from key 47.
		/// </summary>
		public CampaignNode GetCampaignNodeById(string id)
		{
			if (campaignNodesById == null || !campaignNodesById.IsValidFor(campaignNodes)) {
				campaignNodesById = new ArrayByIdCache(campaignNodes, campaignNodes.Length);
				foreach (var item in campaignNodes) {
					if (item != null && item.id != null) {
						campaignNodesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && campaignNodesById.TryGetValue(id, out result)) {
				return (CampaignNode)result;
			}
			return null;
		}

		/// <summary>
		/// Searches campaignLevels, filled from key 48.
		/// </summary>
		public CampaignLevel GetCampaignLevelById(string id)
		{
			if (campaignLevelsById == null || !campaignLevelsById.IsValidFor(campaignLevels)) {
				campaignLevelsById = new ArrayByIdCache(campaignLevels, campaignLevels.Length);
				foreach (var item in campaignLevels) {
					if (item != null && item.id != null) {
						campaignLevelsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && campaignLevelsById.TryGetValue(id, out result)) {
				return (CampaignLevel)result;
			}
			return null;
		}

		/// <summary>
		/// Searches only battleZoneConfigs (key 49). An id present only in eventBattleZoneConfigs
		/// returns null here.
		/// </summary>
		public BattleZoneTemplate GetBattleZoneConfigById(string id)
		{
			if (battleZoneConfigsById == null || !battleZoneConfigsById.IsValidFor(battleZoneConfigs)) {
				battleZoneConfigsById = new ArrayByIdCache(battleZoneConfigs, battleZoneConfigs.Length);
				foreach (var item in battleZoneConfigs) {
					if (item != null && item.id != null) {
						battleZoneConfigsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && battleZoneConfigsById.TryGetValue(id, out result)) {
				return (BattleZoneTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches eventBattleZoneConfigs (key 50), independently of the regular battle zone
		/// lookup.
		/// </summary>
		public EventBattleZoneTemplate GetEventBattleZoneConfigById(string id)
		{
			if (eventBattleZoneConfigsById == null || !eventBattleZoneConfigsById.IsValidFor(eventBattleZoneConfigs)) {
				eventBattleZoneConfigsById = new ArrayByIdCache(eventBattleZoneConfigs, eventBattleZoneConfigs.Length);
				foreach (var item in eventBattleZoneConfigs) {
					if (item != null && item.id != null) {
						eventBattleZoneConfigsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && eventBattleZoneConfigsById.TryGetValue(id, out result)) {
				return (EventBattleZoneTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches shopCategories, filled from key 51.
		/// </summary>
		public ShopCategory GetShopCategoryById(string id)
		{
			if (shopCategoriesById == null || !shopCategoriesById.IsValidFor(shopCategories)) {
				shopCategoriesById = new ArrayByIdCache(shopCategories, shopCategories.Length);
				foreach (var item in shopCategories) {
					if (item != null && item.id != null) {
						shopCategoriesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && shopCategoriesById.TryGetValue(id, out result)) {
				return (ShopCategory)result;
			}
			return null;
		}

		/// <summary>
		/// Returns a ShopChestItem from shopChests (key 52).
		/// </summary>
		public ShopChestItem GetShopChestById(string id)
		{
			if (shopChestsById == null || !shopChestsById.IsValidFor(shopChests)) {
				shopChestsById = new ArrayByIdCache(shopChests, shopChests.Length);
				foreach (var item in shopChests) {
					if (item != null && item.id != null) {
						shopChestsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && shopChestsById.TryGetValue(id, out result)) {
				return (ShopChestItem)result;
			}
			return null;
		}

		/// <summary>
		/// Searches clientChests (key 53), separately from shopChests, so the two may reuse ids.
		/// </summary>
		public ClientChestTemplate GetClientChestById(string id)
		{
			if (clientChestsById == null || !clientChestsById.IsValidFor(clientChests)) {
				clientChestsById = new ArrayByIdCache(clientChests, clientChests.Length);
				foreach (var item in clientChests) {
					if (item != null && item.id != null) {
						clientChestsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && clientChestsById.TryGetValue(id, out result)) {
				return (ClientChestTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches inAppPurchaseSkus, filled from key 54.
		/// </summary>
		public InAppPurchaseSku GetInAppPurchaseSkuById(string id)
		{
			if (inAppPurchaseSkusById == null || !inAppPurchaseSkusById.IsValidFor(inAppPurchaseSkus)) {
				inAppPurchaseSkusById = new ArrayByIdCache(inAppPurchaseSkus, inAppPurchaseSkus.Length);
				foreach (var item in inAppPurchaseSkus) {
					if (item != null && item.id != null) {
						inAppPurchaseSkusById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && inAppPurchaseSkusById.TryGetValue(id, out result)) {
				return (InAppPurchaseSku)result;
			}
			return null;
		}

		/// <summary>
		/// Searches inAppPurchaseBundles, filled from key 55.
		/// </summary>
		public InAppPurchaseBundle GetInAppPurchaseBundleById(string id)
		{
			if (inAppPurchaseBundlesById == null || !inAppPurchaseBundlesById.IsValidFor(inAppPurchaseBundles)) {
				inAppPurchaseBundlesById = new ArrayByIdCache(inAppPurchaseBundles, inAppPurchaseBundles.Length);
				foreach (var item in inAppPurchaseBundles) {
					if (item != null && item.id != null) {
						inAppPurchaseBundlesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && inAppPurchaseBundlesById.TryGetValue(id, out result)) {
				return (InAppPurchaseBundle)result;
			}
			return null;
		}

		/// <summary>
		/// Returns an InAppPurchaseTimeline from inAppPurchaseBundleTimelines (key 56).
		/// </summary>
		public InAppPurchaseTimeline GetInAppPurchaseBundleTimelineById(string id)
		{
			if (inAppPurchaseBundleTimelinesById == null || !inAppPurchaseBundleTimelinesById.IsValidFor(inAppPurchaseBundleTimelines)) {
				inAppPurchaseBundleTimelinesById = new ArrayByIdCache(inAppPurchaseBundleTimelines, inAppPurchaseBundleTimelines.Length);
				foreach (var item in inAppPurchaseBundleTimelines) {
					if (item != null && item.id != null) {
						inAppPurchaseBundleTimelinesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && inAppPurchaseBundleTimelinesById.TryGetValue(id, out result)) {
				return (InAppPurchaseTimeline)result;
			}
			return null;
		}

		/// <summary>
		/// Searches inAppPurchaseBundleTimelineSteps, read from key 57 with
		/// InAppPurchaseTimelineStep.ReadAndCreate.
		/// </summary>
		public InAppPurchaseTimelineStep GetInAppPurchaseBundleTimelineStepById(string id)
		{
			if (inAppPurchaseBundleTimelineStepsById == null || !inAppPurchaseBundleTimelineStepsById.IsValidFor(inAppPurchaseBundleTimelineSteps)) {
				inAppPurchaseBundleTimelineStepsById = new ArrayByIdCache(inAppPurchaseBundleTimelineSteps, inAppPurchaseBundleTimelineSteps.Length);
				foreach (var item in inAppPurchaseBundleTimelineSteps) {
					if (item != null && item.id != null) {
						inAppPurchaseBundleTimelineStepsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && inAppPurchaseBundleTimelineStepsById.TryGetValue(id, out result)) {
				return (InAppPurchaseTimelineStep)result;
			}
			return null;
		}

		/// <summary>
		/// Returns an AllianceRole from allianceRoleConfigs (key 58).
		/// </summary>
		public AllianceRole GetAllianceRoleConfigById(string id)
		{
			if (allianceRoleConfigsById == null || !allianceRoleConfigsById.IsValidFor(allianceRoleConfigs)) {
				allianceRoleConfigsById = new ArrayByIdCache(allianceRoleConfigs, allianceRoleConfigs.Length);
				foreach (var item in allianceRoleConfigs) {
					if (item != null && item.id != null) {
						allianceRoleConfigsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && allianceRoleConfigsById.TryGetValue(id, out result)) {
				return (AllianceRole)result;
			}
			return null;
		}

		/// <summary>
		/// Searches allianceProjects, filled from key 59.
		/// </summary>
		public AllianceProjectTemplate GetAllianceProjectById(string id)
		{
			if (allianceProjectsById == null || !allianceProjectsById.IsValidFor(allianceProjects)) {
				allianceProjectsById = new ArrayByIdCache(allianceProjects, allianceProjects.Length);
				foreach (var item in allianceProjects) {
					if (item != null && item.id != null) {
						allianceProjectsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && allianceProjectsById.TryGetValue(id, out result)) {
				return (AllianceProjectTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches leagueLevelConfigs, filled from key 60.
		/// </summary>
		public LeagueLevelConfig GetLeagueLevelConfigById(string id)
		{
			if (leagueLevelConfigsById == null || !leagueLevelConfigsById.IsValidFor(leagueLevelConfigs)) {
				leagueLevelConfigsById = new ArrayByIdCache(leagueLevelConfigs, leagueLevelConfigs.Length);
				foreach (var item in leagueLevelConfigs) {
					if (item != null && item.id != null) {
						leagueLevelConfigsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && leagueLevelConfigsById.TryGetValue(id, out result)) {
				return (LeagueLevelConfig)result;
			}
			return null;
		}

		/// <summary>
		/// Searches contests, filled from key 61. Keys 62 and 63 have no lookup.
		/// </summary>
		public ContestTemplate GetContestTemplateById(string id)
		{
			if (contestsById == null || !contestsById.IsValidFor(contests)) {
				contestsById = new ArrayByIdCache(contests, contests.Length);
				foreach (var item in contests) {
					if (item != null && item.id != null) {
						contestsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && contestsById.TryGetValue(id, out result)) {
				return (ContestTemplate)result;
			}
			return null;
		}

		/// <summary>
		/// Searches clientFeatures, filled from key 64.
		/// </summary>
		public ClientFeature GetClientFeatureById(string id)
		{
			if (clientFeaturesById == null || !clientFeaturesById.IsValidFor(clientFeatures)) {
				clientFeaturesById = new ArrayByIdCache(clientFeatures, clientFeatures.Length);
				foreach (var item in clientFeatures) {
					if (item != null && item.id != null) {
						clientFeaturesById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && clientFeaturesById.TryGetValue(id, out result)) {
				return (ClientFeature)result;
			}
			return null;
		}

		/// <summary>
		/// Searches yodo1Configs from key 65, the highest key this class reads.
		/// </summary>
		public Yodo1Config GetYodo1ConfigById(string id)
		{
			if (yodo1ConfigsById == null || !yodo1ConfigsById.IsValidFor(yodo1Configs)) {
				yodo1ConfigsById = new ArrayByIdCache(yodo1Configs, yodo1Configs.Length);
				foreach (var item in yodo1Configs) {
					if (item != null && item.id != null) {
						yodo1ConfigsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && yodo1ConfigsById.TryGetValue(id, out result)) {
				return (Yodo1Config)result;
			}
			return null;
		}

		/// <summary>
		/// Each case assigns its field outright. A key seen twice keeps the last value, and a
		/// repeated array key replaces the array instead of appending to it. A new array leaves the
		/// old ById cache in place, and the next lookup passes the new array to IsValidFor before
		/// reusing that cache.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: globals
				case 3: {
					// Sections are read with their concrete type only, unlike the arrays below
					// that pass a ReadAndCreate factory.
					this.globals = (Globals)_input.ReadObject(typeof(Globals));
					break;
				}
				// field: uiConfig
				case 4: {
					this.uiConfig = (UiConfig)_input.ReadObject(typeof(UiConfig));
					break;
				}
				// field: battleConfig
				case 5: {
					this.battleConfig = (BattleConfig)_input.ReadObject(typeof(BattleConfig));
					break;
				}
				// field: feature
				case 6: {
					this.feature = (FeatureConfig)_input.ReadObject(typeof(FeatureConfig));
					break;
				}
				// field: leaderboardConfig
				case 7: {
					this.leaderboardConfig = (LeaderboardConfig)_input.ReadObject(typeof(LeaderboardConfig));
					break;
				}
				// field: spaceBridge
				case 8: {
					this.spaceBridge = (SpaceBridgeConfig)_input.ReadObject(typeof(SpaceBridgeConfig));
					break;
				}
				// field: vfxNodeConfig
				case 9: {
					this.vfxNodeConfig = (VFXNodeConfig)_input.ReadObject(typeof(VFXNodeConfig));
					break;
				}
				// field: timeCosts
				case 10: {
					this.timeCosts = (TimeCost[])_input.ReadObjects(typeof(TimeCost));
					break;
				}
				// field: returnTimeCosts
				case 11: {
					this.returnTimeCosts = (TimeCost[])_input.ReadObjects(typeof(TimeCost));
					break;
				}
				// field: unityAssets
				case 12: {
					this.unityAssets = (UnityAsset[])_input.ReadObjects(typeof(UnityAsset));
					break;
				}
				// field: unityAssetBundles
				case 13: {
					this.unityAssetBundles = (UnityAssetBundle[])_input.ReadObjects(typeof(UnityAssetBundle));
					break;
				}
				// field: scalingSprites
				case 14: {
					this.scalingSprites = (ScalingSprite[])_input.ReadObjects(typeof(ScalingSprite));
					break;
				}
				// field: pools
				case 15: {
					this.pools = (AssetPoolConfig[])_input.ReadObjects(typeof(AssetPoolConfig));
					break;
				}
				// field: requirements
				case 16: {
					// ReadObjects is given RequirementTemplate.ReadAndCreate as a factory in
					// addition to the element type. The subclasses FactionRequirement and
					// FreeBuilderRequirement each handle key 3 and defer every other key to
					// RequirementTemplate.
					this.requirements = (RequirementTemplate[])_input.ReadObjects(typeof(RequirementTemplate), RequirementTemplate.ReadAndCreate);
					break;
				}
				// field: troops
				case 17: {
					// troops, buildings, combinerLevelTemplates and projectiles all use
					// EntityTemplate.ReadAndCreate, although their element types differ. Each cast
					// to a typed array needs ReadObjects to return an array whose runtime element
					// type fits, or the cast throws.
					this.troops = (TroopTemplate[])_input.ReadObjects(typeof(TroopTemplate), EntityTemplate.ReadAndCreate);
					break;
				}
				// field: troopUpgradePaths
				case 18: {
					this.troopUpgradePaths = (TroopUpgradePath[])_input.ReadObjects(typeof(TroopUpgradePath));
					break;
				}
				// field: troopIdentities
				case 19: {
					this.troopIdentities = (TroopIdentityTemplate[])_input.ReadObjects(typeof(TroopIdentityTemplate));
					break;
				}
				// field: troopClasses
				case 20: {
					this.troopClasses = (TroopClass[])_input.ReadObjects(typeof(TroopClass));
					break;
				}
				// field: troopUpgradeLimits
				case 21: {
					this.troopUpgradeLimits = (TroopUpgradeLimit[])_input.ReadObjects(typeof(TroopUpgradeLimit));
					break;
				}
				// field: spaceshipRooms
				case 22: {
					this.spaceshipRooms = (SpaceshipRoom[])_input.ReadObjects(typeof(SpaceshipRoom));
					break;
				}
				// field: buildings
				case 23: {
					this.buildings = (BuildingTemplate[])_input.ReadObjects(typeof(BuildingTemplate), EntityTemplate.ReadAndCreate);
					break;
				}
				// field: buildingUpgradePaths
				case 24: {
					this.buildingUpgradePaths = (BuildingUpgradePath[])_input.ReadObjects(typeof(BuildingUpgradePath));
					break;
				}
				// field: buildingInfoTemplates
				case 25: {
					this.buildingInfoTemplates = (BuildingInfoTemplate[])_input.ReadObjects(typeof(BuildingInfoTemplate));
					break;
				}
				// field: shuttleTemplates
				case 26: {
					this.shuttleTemplates = (ShuttleTemplate[])_input.ReadObjects(typeof(ShuttleTemplate));
					break;
				}
				// field: combinerIdentities
				case 27: {
					this.combinerIdentities = (CombinerIdentity[])_input.ReadObjects(typeof(CombinerIdentity));
					break;
				}
				// field: combinerLevelTemplates
				case 28: {
					this.combinerLevelTemplates = (CombinerLevelTemplate[])_input.ReadObjects(typeof(CombinerLevelTemplate), EntityTemplate.ReadAndCreate);
					break;
				}
				// field: abilities
				case 29: {
					// Abilities use their own factory, AbilityTemplate.ReadAndCreate, rather than
					// the entity one.
					this.abilities = (AbilityTemplate[])_input.ReadObjects(typeof(AbilityTemplate), AbilityTemplate.ReadAndCreate);
					break;
				}
				// field: effects
				case 30: {
					this.effects = (EffectTemplate[])_input.ReadObjects(typeof(EffectTemplate));
					break;
				}
				// field: techniques
				case 31: {
					// Techniques use TechniqueTemplate.ReadAndCreate in the same way.
					this.techniques = (TechniqueTemplate[])_input.ReadObjects(typeof(TechniqueTemplate), TechniqueTemplate.ReadAndCreate);
					break;
				}
				// field: projectiles
				case 32: {
					this.projectiles = (ProjectileTemplate[])_input.ReadObjects(typeof(ProjectileTemplate), EntityTemplate.ReadAndCreate);
					break;
				}
				// field: attachments
				case 33: {
					this.attachments = (AttachmentTemplate[])_input.ReadObjects(typeof(AttachmentTemplate));
					break;
				}
				// field: characterTemplates
				case 34: {
					this.characterTemplates = (CharacterTemplate[])_input.ReadObjects(typeof(CharacterTemplate));
					break;
				}
				// field: boosts
				case 35: {
					this.boosts = (BattleBoost[])_input.ReadObjects(typeof(BattleBoost));
					break;
				}
				// field: resourceTemplates
				case 36: {
					this.resourceTemplates = (ResourceTemplate[])_input.ReadObjects(typeof(ResourceTemplate));
					break;
				}
				// field: statTemplates
				case 37: {
					this.statTemplates = (StatTemplate[])_input.ReadObjects(typeof(StatTemplate));
					break;
				}
				// field: factionConfigs
				case 38: {
					this.factionConfigs = (FactionConfig[])_input.ReadObjects(typeof(FactionConfig));
					break;
				}
				// field: avatars
				case 39: {
					this.avatars = (AvatarTemplate[])_input.ReadObjects(typeof(AvatarTemplate));
					break;
				}
				// field: flagColours
				case 40: {
					this.flagColours = (FlagColour[])_input.ReadObjects(typeof(FlagColour));
					break;
				}
				// field: playerLevels
				case 41: {
					this.playerLevels = (PlayerLevel[])_input.ReadObjects(typeof(PlayerLevel));
					break;
				}
				// field: playerSwitches
				case 42: {
					this.playerSwitches = (PlayerSwitch[])_input.ReadObjects(typeof(PlayerSwitch));
					break;
				}
				// field: quests
				case 43: {
					// Quests use QuestTemplate.ReadAndCreate. Neighbouring arrays such as canvases
					// are read from the type alone.
					this.quests = (QuestTemplate[])_input.ReadObjects(typeof(QuestTemplate), QuestTemplate.ReadAndCreate);
					break;
				}
				// field: canvases
				case 44: {
					this.canvases = (CanvasConfig[])_input.ReadObjects(typeof(CanvasConfig));
					break;
				}
				// field: canvasLayouts
				case 45: {
					this.canvasLayouts = (CanvasLayoutConfig[])_input.ReadObjects(typeof(CanvasLayoutConfig));
					break;
				}
				// field: campaignGroups
				case 46: {
					this.campaignGroups = (CampaignGroup[])_input.ReadObjects(typeof(CampaignGroup));
					break;
				}
				// field: campaignNodes
				case 47: {
					this.campaignNodes = (CampaignNode[])_input.ReadObjects(typeof(CampaignNode));
					break;
				}
				// field: campaignLevels
				case 48: {
					this.campaignLevels = (CampaignLevel[])_input.ReadObjects(typeof(CampaignLevel));
					break;
				}
				// field: battleZoneConfigs
				case 49: {
					this.battleZoneConfigs = (BattleZoneTemplate[])_input.ReadObjects(typeof(BattleZoneTemplate));
					break;
				}
				// field: eventBattleZoneConfigs
				case 50: {
					this.eventBattleZoneConfigs = (EventBattleZoneTemplate[])_input.ReadObjects(typeof(EventBattleZoneTemplate));
					break;
				}
				// field: shopCategories
				case 51: {
					this.shopCategories = (ShopCategory[])_input.ReadObjects(typeof(ShopCategory));
					break;
				}
				// field: shopChests
				case 52: {
					this.shopChests = (ShopChestItem[])_input.ReadObjects(typeof(ShopChestItem));
					break;
				}
				// field: clientChests
				case 53: {
					this.clientChests = (ClientChestTemplate[])_input.ReadObjects(typeof(ClientChestTemplate));
					break;
				}
				// field: inAppPurchaseSkus
				case 54: {
					this.inAppPurchaseSkus = (InAppPurchaseSku[])_input.ReadObjects(typeof(InAppPurchaseSku));
					break;
				}
				// field: inAppPurchaseBundles
				case 55: {
					this.inAppPurchaseBundles = (InAppPurchaseBundle[])_input.ReadObjects(typeof(InAppPurchaseBundle));
					break;
				}
				// field: inAppPurchaseBundleTimelines
				case 56: {
					this.inAppPurchaseBundleTimelines = (InAppPurchaseTimeline[])_input.ReadObjects(typeof(InAppPurchaseTimeline));
					break;
				}
				// field: inAppPurchaseBundleTimelineSteps
				case 57: {
					// Only the timeline steps use a factory. The timelines at key 56 are read from
					// the type alone.
					this.inAppPurchaseBundleTimelineSteps = (InAppPurchaseTimelineStep[])_input.ReadObjects(typeof(InAppPurchaseTimelineStep), InAppPurchaseTimelineStep.ReadAndCreate);
					break;
				}
				// field: allianceRoleConfigs
				case 58: {
					this.allianceRoleConfigs = (AllianceRole[])_input.ReadObjects(typeof(AllianceRole));
					break;
				}
				// field: allianceProjects
				case 59: {
					this.allianceProjects = (AllianceProjectTemplate[])_input.ReadObjects(typeof(AllianceProjectTemplate));
					break;
				}
				// field: leagueLevelConfigs
				case 60: {
					this.leagueLevelConfigs = (LeagueLevelConfig[])_input.ReadObjects(typeof(LeagueLevelConfig));
					break;
				}
				// field: contests
				case 61: {
					this.contests = (ContestTemplate[])_input.ReadObjects(typeof(ContestTemplate));
					break;
				}
				// field: perks
				case 62: {
					this.perks = (PerkTemplate[])_input.ReadObjects(typeof(PerkTemplate));
					break;
				}
				// field: faqCategories
				case 63: {
					this.faqCategories = (FaqCategory[])_input.ReadObjects(typeof(FaqCategory));
					break;
				}
				// field: clientFeatures
				case 64: {
					this.clientFeatures = (ClientFeature[])_input.ReadObjects(typeof(ClientFeature));
					break;
				}
				// field: yodo1Configs
				case 65: {
					this.yodo1Configs = (Yodo1Config[])_input.ReadObjects(typeof(Yodo1Config));
					break;
				}
				// Any key not listed here, including those below 3, goes to WolfConfig. A new key
				// added here must not collide with one the base reads.
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// Writes the base fields first, then keys 3 to 65 in ascending order, the same numbering
		/// ReadKey uses. Changing a number here without the matching case there would break reading
		/// of data written by this method.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			// A null section is left out, and reading that output leaves the field null again.
			if (this.globals != null) {
				_output.Write(3, this.globals);
			}
			if (this.uiConfig != null) {
				_output.Write(4, this.uiConfig);
			}
			if (this.battleConfig != null) {
				_output.Write(5, this.battleConfig);
			}
			if (this.feature != null) {
				_output.Write(6, this.feature);
			}
			if (this.leaderboardConfig != null) {
				_output.Write(7, this.leaderboardConfig);
			}
			if (this.spaceBridge != null) {
				_output.Write(8, this.spaceBridge);
			}
			if (this.vfxNodeConfig != null) {
				_output.Write(9, this.vfxNodeConfig);
			}
			// Arrays are passed to Write with no null or length check. They start as empty arrays,
			// and ProtoOutput decides how an empty one is encoded.
			_output.Write(10, this.timeCosts);
			_output.Write(11, this.returnTimeCosts);
			_output.Write(12, this.unityAssets);
			_output.Write(13, this.unityAssetBundles);
			_output.Write(14, this.scalingSprites);
			_output.Write(15, this.pools);
			_output.Write(16, this.requirements);
			_output.Write(17, this.troops);
			_output.Write(18, this.troopUpgradePaths);
			_output.Write(19, this.troopIdentities);
			_output.Write(20, this.troopClasses);
			_output.Write(21, this.troopUpgradeLimits);
			_output.Write(22, this.spaceshipRooms);
			_output.Write(23, this.buildings);
			_output.Write(24, this.buildingUpgradePaths);
			_output.Write(25, this.buildingInfoTemplates);
			_output.Write(26, this.shuttleTemplates);
			_output.Write(27, this.combinerIdentities);
			_output.Write(28, this.combinerLevelTemplates);
			_output.Write(29, this.abilities);
			_output.Write(30, this.effects);
			_output.Write(31, this.techniques);
			_output.Write(32, this.projectiles);
			_output.Write(33, this.attachments);
			_output.Write(34, this.characterTemplates);
			_output.Write(35, this.boosts);
			_output.Write(36, this.resourceTemplates);
			_output.Write(37, this.statTemplates);
			_output.Write(38, this.factionConfigs);
			_output.Write(39, this.avatars);
			_output.Write(40, this.flagColours);
			_output.Write(41, this.playerLevels);
			_output.Write(42, this.playerSwitches);
			_output.Write(43, this.quests);
			_output.Write(44, this.canvases);
			_output.Write(45, this.canvasLayouts);
			_output.Write(46, this.campaignGroups);
			_output.Write(47, this.campaignNodes);
			_output.Write(48, this.campaignLevels);
			_output.Write(49, this.battleZoneConfigs);
			_output.Write(50, this.eventBattleZoneConfigs);
			_output.Write(51, this.shopCategories);
			_output.Write(52, this.shopChests);
			_output.Write(53, this.clientChests);
			_output.Write(54, this.inAppPurchaseSkus);
			_output.Write(55, this.inAppPurchaseBundles);
			_output.Write(56, this.inAppPurchaseBundleTimelines);
			_output.Write(57, this.inAppPurchaseBundleTimelineSteps);
			_output.Write(58, this.allianceRoleConfigs);
			_output.Write(59, this.allianceProjects);
			_output.Write(60, this.leagueLevelConfigs);
			_output.Write(61, this.contests);
			_output.Write(62, this.perks);
			_output.Write(63, this.faqCategories);
			_output.Write(64, this.clientFeatures);
			// Key 65 is the last one used. A new array appended here needs the next key and a
			// matching case in ReadKey.
			_output.Write(65, this.yodo1Configs);
		}
	}
}
