/*
 * Defines a building's full config on top of EntityTemplate: size, costs, requirement, builder
 * counts, rewards, storage and production settings, mana and defence values, and linked ids
 * resolved lazily from GameConfig. ReadKey handles keys 16 to 42 and passes any other key to the
 * base class. Write emits the base fields before these. GetBuildingType turns an Unspecified type
 * into one inferred from the loaded fields, so its answer depends on reading having finished.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BuildingTemplate : EntityTemplate {

		// Members
		public string buildingUpgradePath_id = "";
		/// <summary>
		/// Defaults to Unspecified (0), and GetBuildingType falls back to inference only on that
		/// value.
		/// </summary>
		public BuildingType type;
		public int width;
		public int height;
		/// <summary>
		/// costs, upgradeRewards, variants, charges, factionPrefab and providesShuttles_ids start
		/// as empty arrays, so checks such as charges.Length in GetBuildingType work before any
		/// read.
		/// </summary>
		public Resource[] costs = new Resource[0];
		/// <summary>
		/// Declared as the base RequirementTemplate, so it can hold a subclass such as
		/// BuildingRequirement or CampaignCompleteRequirement. It is read through
		/// RequirementTemplate.ReadAndCreate rather than through ReadObject with a fixed type.
		/// </summary>
		public RequirementTemplate requirement;
		/// <summary>
		/// requiresBuilder and providesBuilder are unsigned and read with ReadUint, and a value of
		/// 0 is never written.
		/// </summary>
		public uint requiresBuilder;
		public uint providesBuilder;
		public BaseReward[] upgradeRewards = new BaseReward[0];
		public ResourceType resourceStorageType;
		public int resourceStorageAmount;
		public string resourcePrefab_id = "";
		public ResourceType productionResource;
		public float productionResourcePerSec;
		public int mana;
		public int bonusStartMana;
		public int defensiveValue;
		public int extraStoneCap;
		public string[] providesShuttles_ids = new string[0];
		public BuildingFxGroup fxGroup;
		public EntityVariantTemplate[] variants = new EntityVariantTemplate[0];
		public BuildingCharge[] charges = new BuildingCharge[0];
		public string uiImage_id = "";
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];
		public bool walkableOnCanvas;
		public int upgradeSecs;
		public CombinerActivationTemplate combinerActivation;

		private BuildingUpgradePath _buildingUpgradePath;

		[JsonIgnore]
		public BuildingUpgradePath buildingUpgradePath
		{
			get {
				if (_IsPropertyDirty(_buildingUpgradePath, buildingUpgradePath_id)) {
					_buildingUpgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(buildingUpgradePath_id);
				}
				return _buildingUpgradePath;
			}
		}

		private UnityAsset _resourcePrefab;

		[JsonIgnore]
		public UnityAsset resourcePrefab
		{
			get {
				if (_IsPropertyDirty(_resourcePrefab, resourcePrefab_id)) {
					_resourcePrefab = GetDb<GameConfig>().GetUnityAssetById(resourcePrefab_id);
				}
				return _resourcePrefab;
			}
		}

		/// <summary>
		/// Cache for providesShuttles. It is rebuilt as a whole through GetShuttleTemplateById when
		/// it is missing or its length no longer matches providesShuttles_ids.
		/// </summary>
		private ShuttleTemplate[] _providesShuttles;

		[JsonIgnore]
		public ShuttleTemplate[] providesShuttles
		{
			get {
				if (_providesShuttles == null || _providesShuttles.Length != providesShuttles_ids.Length) {
					var _db = GetDb<GameConfig>();
					_providesShuttles = Array.ConvertAll(providesShuttles_ids, _db.GetShuttleTemplateById);
				}
				return _providesShuttles;
			}
		}

		private ScalingSprite _uiImage;

		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get {
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
				return _uiImage;
			}
		}

		public BuildingTemplate()
		{
		}

		/// <summary>
		/// Hands the root to EntityTemplate's matching constructor. The parameterless constructor
		/// uses the base's parameterless one.
		/// </summary>
		public BuildingTemplate(RakshaRoot root) : base(root)
		{
		}

		/// <summary>
		/// The explicit type, or for Unspecified one inferred from the castle tag, charges,
		/// production and storage, else Defence.
		/// </summary>
		public BuildingType GetBuildingType()
		{
			// An explicit type always wins, even when the other fields would point to a different
			// type.
			if (type != BuildingType.Unspecified)
			{
				return type;
			}
			// The castle tag is checked first, so a tagged building that also has charges is still
			// Castle.
			if (Array.IndexOf(GetTags(), "castle") >= 0)
			{
				return BuildingType.Castle;
			}
			// Example: type Unspecified, no castle tag and one BuildingCharge gives TechBlock,
			// even if production fields are also set.
			if (charges.Length > 0)
			{
				return BuildingType.TechBlock;
			}
			// Both conditions must hold. For example, productionResource set with
			// productionResourcePerSec 0 and resourceStorageAmount 500 falls through to Storage.
			if (productionResource != ResourceType.None && productionResourcePerSec > 0f)
			{
				return BuildingType.Producer;
			}
			if (resourceStorageAmount > 0)
			{
				return BuildingType.Storage;
			}
			// Anything that matches none of the rules above becomes Defence, including a building
			// with all these fields at their defaults.
			return BuildingType.Defence;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingUpgradePath_id
				case 16: {
					this.buildingUpgradePath_id = _input.ReadString();
					break;
				}
				// field: type
				case 17: {
					this.type = (BuildingType)_input.ReadInt();
					break;
				}
				// field: width
				case 18: {
					this.width = _input.ReadInt();
					break;
				}
				// field: height
				case 19: {
					this.height = _input.ReadInt();
					break;
				}
				// field: costs
				case 20: {
					// Array fields arrive in a single ReadObjects call and replace the previous
					// array rather than adding to it.
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: requirement
				case 21: {
					this.requirement = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				// field: requiresBuilder
				case 22: {
					this.requiresBuilder = _input.ReadUint();
					break;
				}
				// field: providesBuilder
				case 23: {
					this.providesBuilder = _input.ReadUint();
					break;
				}
				// field: upgradeRewards
				case 24: {
					// Each reward is built with BaseReward.ReadAndCreate, the same factory
					// BattleZoneTemplate uses for its rewards.
					this.upgradeRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
					break;
				}
				// field: resourceStorageType
				case 25: {
					this.resourceStorageType = (ResourceType)_input.ReadInt();
					break;
				}
				// field: resourceStorageAmount
				case 26: {
					this.resourceStorageAmount = _input.ReadInt();
					break;
				}
				// field: resourcePrefab_id
				case 27: {
					this.resourcePrefab_id = _input.ReadString();
					break;
				}
				// field: productionResource
				case 28: {
					this.productionResource = (ResourceType)_input.ReadInt();
					break;
				}
				// field: productionResourcePerSec
				case 29: {
					this.productionResourcePerSec = _input.ReadFloat();
					break;
				}
				// field: mana
				case 30: {
					this.mana = _input.ReadInt();
					break;
				}
				// field: bonusStartMana
				case 31: {
					this.bonusStartMana = _input.ReadInt();
					break;
				}
				// field: defensiveValue
				case 32: {
					this.defensiveValue = _input.ReadInt();
					break;
				}
				// field: extraStoneCap
				case 33: {
					this.extraStoneCap = _input.ReadInt();
					break;
				}
				// field: providesShuttles_ids
				case 34: {
					this.providesShuttles_ids = _input.ReadStrings();
					break;
				}
				// field: fxGroup
				case 35: {
					this.fxGroup = (BuildingFxGroup)_input.ReadObject(typeof(BuildingFxGroup));
					break;
				}
				// field: variants
				case 36: {
					this.variants = (EntityVariantTemplate[])_input.ReadObjects(typeof(EntityVariantTemplate));
					break;
				}
				// field: charges
				case 37: {
					this.charges = (BuildingCharge[])_input.ReadObjects(typeof(BuildingCharge));
					break;
				}
				// field: uiImage_id
				case 38: {
					this.uiImage_id = _input.ReadString();
					break;
				}
				// field: factionPrefab
				case 39: {
					this.factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab));
					break;
				}
				// field: walkableOnCanvas
				case 40: {
					this.walkableOnCanvas = _input.ReadBool();
					break;
				}
				// field: upgradeSecs
				case 41: {
					this.upgradeSecs = _input.ReadInt();
					break;
				}
				// field: combinerActivation
				case 42: {
					this.combinerActivation = (CombinerActivationTemplate)_input.ReadObject(typeof(CombinerActivationTemplate));
					break;
				}
				// Keys outside 16 to 42 go to EntityTemplate.ReadKey, so new fields here need
				// numbers the base does not read.
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// Base fields are written first, then keys 16 to 42 in ascending order.
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.buildingUpgradePath_id)) {
				_output.Write(16, this.buildingUpgradePath_id);
			}
			if (this.type != default(BuildingType)) {
				_output.Write(17, (int)this.type);
			}
			if (this.width != 0) {
				_output.Write(18, this.width);
			}
			if (this.height != 0) {
				_output.Write(19, this.height);
			}
			// Array fields skip the default check and are passed to the output even when empty.
			_output.Write(20, this.costs);
			if (this.requirement != null) {
				_output.Write(21, this.requirement);
			}
			if (this.requiresBuilder != 0) {
				_output.Write(22, this.requiresBuilder);
			}
			if (this.providesBuilder != 0) {
				_output.Write(23, this.providesBuilder);
			}
			_output.Write(24, this.upgradeRewards);
			if (this.resourceStorageType != default(ResourceType)) {
				_output.Write(25, (int)this.resourceStorageType);
			}
			if (this.resourceStorageAmount != 0) {
				_output.Write(26, this.resourceStorageAmount);
			}
			if (!string.IsNullOrEmpty(this.resourcePrefab_id)) {
				_output.Write(27, this.resourcePrefab_id);
			}
			if (this.productionResource != default(ResourceType)) {
				_output.Write(28, (int)this.productionResource);
			}
			// A production rate of 0 is left out. After a round trip, GetBuildingType therefore
			// still skips Producer for that building.
			if (this.productionResourcePerSec != 0) {
				_output.Write(29, this.productionResourcePerSec);
			}
			if (this.mana != 0) {
				_output.Write(30, this.mana);
			}
			if (this.bonusStartMana != 0) {
				_output.Write(31, this.bonusStartMana);
			}
			if (this.defensiveValue != 0) {
				_output.Write(32, this.defensiveValue);
			}
			if (this.extraStoneCap != 0) {
				_output.Write(33, this.extraStoneCap);
			}
			_output.Write(34, this.providesShuttles_ids);
			if (this.fxGroup != null) {
				_output.Write(35, this.fxGroup);
			}
			_output.Write(36, this.variants);
			_output.Write(37, this.charges);
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(38, this.uiImage_id);
			}
			_output.Write(39, this.factionPrefab);
			// walkableOnCanvas is written only when true.
			if (this.walkableOnCanvas) {
				_output.Write(40, this.walkableOnCanvas);
			}
			if (this.upgradeSecs != 0) {
				_output.Write(41, this.upgradeSecs);
			}
			if (this.combinerActivation != null) {
				_output.Write(42, this.combinerActivation);
			}
		}
	}
}
