/*
 * Holds one record of game-wide settings and moves it to and from the raksha proto stream. ReadKey
 * takes one numbered key at a time and stores the value in the matching field, and Write emits the
 * same keys in ascending order. Scalars and strings are written only when they differ from their
 * initializer default, so a round trip restores them, while array fields are written every time.
 * Six fields hold string ids that lazy properties resolve against the GameConfig database and
 * cache in private fields. A key number, a field's type and its Read/Write pair must be changed
 * together on both sides.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// ReadKey, Write, _IsPropertyDirty and GetDb are not declared here, so they come from
	/// RakshaItem.
	/// </summary>
	public class Globals : RakshaItem {

		// Members
		public int seededGold;
		public int seededPlatinum;
		public int seededPremium;
		public int seededStones;
		public int seededHonour;
		public int seededAlloy;
		public int seededSpark;
		public int seededOre13;
		public int seededCombinerSpark1;
		/// <summary>
		/// Fields declared uint are read with ReadUint and go through the uint Write overload.
		/// Changing a field between int and uint means changing its Read call too, so that reader
		/// and writer still use a matching pair.
		/// </summary>
		public uint stonesCap;
		public uint stoneRechargeTimeSeconds;
		public int initialFreeBattleStoneTopups;
		public int maximumSpark;
		public int maximumCombinerSpark1;
		public uint eliteModeHonourThreshold;
		public int minPlayerName;
		public int maxPlayerName;
		public uint maxAllianceName;
		public uint maxChatMessageLength;
		public uint maxKickMemberCommentLength;
		public uint maxRequestMembershipCommentLength;
		public uint minDiamondConfirmation;
		public int maxTroopLevelExposedToPlayer;
		/// <summary>
		/// Stays null unless key 24 is read, and Write skips it while it is null.
		/// </summary>
		public Resource allianceCreateCost;
		/// <summary>
		/// These id strings are what gets serialized. The matching [JsonIgnore] properties below
		/// turn them into config objects on demand.
		/// </summary>
		public string allianceDefaultRole_id = "";
		public string allianceCreatorRole_id = "";
		public string defaultCanvasLayout_id = "";
		public string defaultCombinerIdentity_id = "";
		public string defaultDroneTemplate_id = "";
		/// <summary>
		/// Array fields start as empty arrays rather than null. When their key is absent from the
		/// input, callers that loop over them, and the unguarded Write calls, get an empty array.
		/// </summary>
		public Resource[] workshopSlots = new Resource[0];
		public int squadsAllowed;
		public SquadSlotTemplate[] combinedPowerToSquadSlots = new SquadSlotTemplate[0];
		public BaseAction[] baseRebuildingActions = new BaseAction[0];
		public ResBarVisibility[] resBarVisibility = new ResBarVisibility[0];
		public string troopDamage_id = "";
		public float[] vfxDamageHealthThresholds = new float[0];
		public float[] memberLastActivityThresholdsMins = new float[0];
		public string[] chatBBCodeChannels = new string[0];
		/// <summary>
		/// Both error-code arrays use the Z variants, ReadIntsZ and WriteZ. Reader and writer must
		/// keep using the same variant.
		/// </summary>
		public int[] ignoredErrorCodes = new int[0];
		public int[] passableUnityErrorCodes = new int[0];
		public int networkBatchSize;
		public int networkFlushInterval;
		public int networkConnectInterval;
		public int networkPollInterval;
		public int minSendDelayAfterResponseMs;
		public float gameCenterLoginTimeoutWithCintaSeconds;
		public float gameCenterLoginTimeoutWithoutCintaSeconds;
		public int logstashMaximumQueueSizeKB;
		public int logstashMessageThrottleInitial;
		public float logstashMessageThrottleMultiple;
		public float logstashSendErrorWaitTime;
		public uint abTestTrackerTutorialGroup;
		public string abTestTrackerGroup4 = "";
		public int troopReturnTimeSeconds;

		/// <summary>
		/// Cache for the role that allianceDefaultRole_id resolves to. It is null until the first
		/// get.
		/// </summary>
		private AllianceRole _allianceDefaultRole;

		/// <summary>
		/// JsonIgnore keeps JsonFx from serializing the resolved object, so JSON output carries
		/// only the id string.
		/// </summary>
		[JsonIgnore]
		public AllianceRole allianceDefaultRole
		{
			get {
				// The database is queried only when _IsPropertyDirty returns true for the cached
				// object and the current id. Otherwise the cached object is returned and no lookup
				// is made.
				if (_IsPropertyDirty(_allianceDefaultRole, allianceDefaultRole_id)) {
					_allianceDefaultRole = GetDb<GameConfig>().GetAllianceRoleConfigById(allianceDefaultRole_id);
				}
				return _allianceDefaultRole;
			}
		}

		private AllianceRole _allianceCreatorRole;

		[JsonIgnore]
		public AllianceRole allianceCreatorRole
		{
			get {
				if (_IsPropertyDirty(_allianceCreatorRole, allianceCreatorRole_id)) {
					// Same lazy pattern as allianceDefaultRole, using a separate cache and id, so
					// the two roles resolve on their own.
					_allianceCreatorRole = GetDb<GameConfig>().GetAllianceRoleConfigById(allianceCreatorRole_id);
				}
				return _allianceCreatorRole;
			}
		}

		private CanvasLayoutConfig _defaultCanvasLayout;

		[JsonIgnore]
		public CanvasLayoutConfig defaultCanvasLayout
		{
			get {
				if (_IsPropertyDirty(_defaultCanvasLayout, defaultCanvasLayout_id)) {
					// Resolved through the canvas-layout table, so defaultCanvasLayout_id has to
					// name an entry there.
					_defaultCanvasLayout = GetDb<GameConfig>().GetCanvasLayoutById(defaultCanvasLayout_id);
				}
				return _defaultCanvasLayout;
			}
		}

		private CombinerIdentity _defaultCombinerIdentity;

		[JsonIgnore]
		public CombinerIdentity defaultCombinerIdentity
		{
			get {
				if (_IsPropertyDirty(_defaultCombinerIdentity, defaultCombinerIdentity_id)) {
					// Resolved through the combiner-identity table and cached in
					// _defaultCombinerIdentity.
					_defaultCombinerIdentity = GetDb<GameConfig>().GetCombinerIdentityById(defaultCombinerIdentity_id);
				}
				return _defaultCombinerIdentity;
			}
		}

		private TroopTemplate _defaultDroneTemplate;

		[JsonIgnore]
		public TroopTemplate defaultDroneTemplate
		{
			get {
				if (_IsPropertyDirty(_defaultDroneTemplate, defaultDroneTemplate_id)) {
					// Resolved through the troop table via GetTroopById, so the drone id has to
					// name a troop entry.
					_defaultDroneTemplate = GetDb<GameConfig>().GetTroopById(defaultDroneTemplate_id);
				}
				return _defaultDroneTemplate;
			}
		}

		private UnityAsset _troopDamage;

		[JsonIgnore]
		public UnityAsset troopDamage
		{
			get {
				if (_IsPropertyDirty(_troopDamage, troopDamage_id)) {
					// Resolved through the Unity-asset table rather than a gameplay table, and
					// cached like the others.
					_troopDamage = GetDb<GameConfig>().GetUnityAssetById(troopDamage_id);
				}
				return _troopDamage;
			}
		}

		/// <summary>
		/// Leaves every field at its initializer value: zeros, empty strings, empty arrays and a
		/// null allianceCreateCost. ReadKey then overwrites only the keys present in the input.
		/// </summary>
		public Globals()
		{
		}

		/// <summary>
		/// Each case reads exactly one value, using the reader method that matches the field's
		/// type. A key missing from the input leaves its field unchanged. A key that appears twice
		/// ends with the later value, because every case assigns rather than appends.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: seededGold
				case 1: {
					this.seededGold = _input.ReadInt();
					break;
				}
				// field: seededPlatinum
				case 2: {
					this.seededPlatinum = _input.ReadInt();
					break;
				}
				// field: seededPremium
				case 3: {
					this.seededPremium = _input.ReadInt();
					break;
				}
				// field: seededStones
				case 4: {
					this.seededStones = _input.ReadInt();
					break;
				}
				// field: seededHonour
				case 5: {
					this.seededHonour = _input.ReadInt();
					break;
				}
				// field: seededAlloy
				case 6: {
					this.seededAlloy = _input.ReadInt();
					break;
				}
				// field: seededSpark
				case 7: {
					this.seededSpark = _input.ReadInt();
					break;
				}
				// field: seededOre13
				case 8: {
					this.seededOre13 = _input.ReadInt();
					break;
				}
				// field: seededCombinerSpark1
				case 9: {
					this.seededCombinerSpark1 = _input.ReadInt();
					break;
				}
				// field: stonesCap
				case 10: {
					this.stonesCap = _input.ReadUint();
					break;
				}
				// field: stoneRechargeTimeSeconds
				case 11: {
					this.stoneRechargeTimeSeconds = _input.ReadUint();
					break;
				}
				// field: initialFreeBattleStoneTopups
				case 12: {
					this.initialFreeBattleStoneTopups = _input.ReadInt();
					break;
				}
				// field: maximumSpark
				case 13: {
					this.maximumSpark = _input.ReadInt();
					break;
				}
				// field: maximumCombinerSpark1
				case 14: {
					this.maximumCombinerSpark1 = _input.ReadInt();
					break;
				}
				// field: eliteModeHonourThreshold
				case 15: {
					this.eliteModeHonourThreshold = _input.ReadUint();
					break;
				}
				// field: minPlayerName
				case 16: {
					this.minPlayerName = _input.ReadInt();
					break;
				}
				// field: maxPlayerName
				case 17: {
					this.maxPlayerName = _input.ReadInt();
					break;
				}
				// field: maxAllianceName
				case 18: {
					this.maxAllianceName = _input.ReadUint();
					break;
				}
				// field: maxChatMessageLength
				case 19: {
					this.maxChatMessageLength = _input.ReadUint();
					break;
				}
				// field: maxKickMemberCommentLength
				case 20: {
					this.maxKickMemberCommentLength = _input.ReadUint();
					break;
				}
				// field: maxRequestMembershipCommentLength
				case 21: {
					this.maxRequestMembershipCommentLength = _input.ReadUint();
					break;
				}
				// field: minDiamondConfirmation
				case 22: {
					this.minDiamondConfirmation = _input.ReadUint();
					break;
				}
				// field: maxTroopLevelExposedToPlayer
				case 23: {
					this.maxTroopLevelExposedToPlayer = _input.ReadInt();
					break;
				}
				// field: allianceCreateCost
				case 24: {
					// ReadObject is given the target type and its result is cast back to Resource,
					// so the type argument and the cast must name the same type.
					this.allianceCreateCost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: allianceDefaultRole_id
				case 25: {
					this.allianceDefaultRole_id = _input.ReadString();
					break;
				}
				// field: allianceCreatorRole_id
				case 26: {
					this.allianceCreatorRole_id = _input.ReadString();
					break;
				}
				// field: defaultCanvasLayout_id
				case 27: {
					this.defaultCanvasLayout_id = _input.ReadString();
					break;
				}
				// field: defaultCombinerIdentity_id
				case 28: {
					this.defaultCombinerIdentity_id = _input.ReadString();
					break;
				}
				// field: defaultDroneTemplate_id
				case 29: {
					this.defaultDroneTemplate_id = _input.ReadString();
					break;
				}
				// field: workshopSlots
				case 30: {
					// The whole array is replaced by the decoded one. Elements from an earlier
					// occurrence of key 30 are not kept.
					this.workshopSlots = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: squadsAllowed
				case 31: {
					this.squadsAllowed = _input.ReadInt();
					break;
				}
				// field: combinedPowerToSquadSlots
				case 32: {
					this.combinedPowerToSquadSlots = (SquadSlotTemplate[])_input.ReadObjects(typeof(SquadSlotTemplate));
					break;
				}
				// field: baseRebuildingActions
				case 33: {
					// Unlike the other object arrays, BaseAction elements are built through
					// BaseAction.ReadAndCreate, which is passed in as a factory. So element
					// construction is left to that method, not to the type argument alone.
					this.baseRebuildingActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate);
					break;
				}
				// field: resBarVisibility
				case 34: {
					this.resBarVisibility = (ResBarVisibility[])_input.ReadObjects(typeof(ResBarVisibility));
					break;
				}
				// field: troopDamage_id
				case 35: {
					this.troopDamage_id = _input.ReadString();
					break;
				}
				// field: vfxDamageHealthThresholds
				case 36: {
					// Float arrays use ReadFloats, which pairs with the unconditional Write of key
					// 36 in Write.
					this.vfxDamageHealthThresholds = _input.ReadFloats();
					break;
				}
				// field: memberLastActivityThresholdsMins
				case 37: {
					this.memberLastActivityThresholdsMins = _input.ReadFloats();
					break;
				}
				// field: chatBBCodeChannels
				case 38: {
					this.chatBBCodeChannels = _input.ReadStrings();
					break;
				}
				// field: ignoredErrorCodes
				case 39: {
					// Read with ReadIntsZ, not a plain int-array read. This has to match the
					// WriteZ call for key 39.
					this.ignoredErrorCodes = _input.ReadIntsZ();
					break;
				}
				// field: passableUnityErrorCodes
				case 40: {
					this.passableUnityErrorCodes = _input.ReadIntsZ();
					break;
				}
				// field: networkBatchSize
				case 41: {
					this.networkBatchSize = _input.ReadInt();
					break;
				}
				// field: networkFlushInterval
				case 42: {
					this.networkFlushInterval = _input.ReadInt();
					break;
				}
				// field: networkConnectInterval
				case 43: {
					this.networkConnectInterval = _input.ReadInt();
					break;
				}
				// field: networkPollInterval
				case 44: {
					this.networkPollInterval = _input.ReadInt();
					break;
				}
				// field: minSendDelayAfterResponseMs
				case 45: {
					this.minSendDelayAfterResponseMs = _input.ReadInt();
					break;
				}
				// field: gameCenterLoginTimeoutWithCintaSeconds
				case 46: {
					this.gameCenterLoginTimeoutWithCintaSeconds = _input.ReadFloat();
					break;
				}
				// field: gameCenterLoginTimeoutWithoutCintaSeconds
				case 47: {
					this.gameCenterLoginTimeoutWithoutCintaSeconds = _input.ReadFloat();
					break;
				}
				// field: logstashMaximumQueueSizeKB
				case 48: {
					this.logstashMaximumQueueSizeKB = _input.ReadInt();
					break;
				}
				// field: logstashMessageThrottleInitial
				case 49: {
					this.logstashMessageThrottleInitial = _input.ReadInt();
					break;
				}
				// field: logstashMessageThrottleMultiple
				case 50: {
					this.logstashMessageThrottleMultiple = _input.ReadFloat();
					break;
				}
				// field: logstashSendErrorWaitTime
				case 51: {
					this.logstashSendErrorWaitTime = _input.ReadFloat();
					break;
				}
				// field: abTestTrackerTutorialGroup
				case 52: {
					this.abTestTrackerTutorialGroup = _input.ReadUint();
					break;
				}
				// field: abTestTrackerGroup4
				case 53: {
					this.abTestTrackerGroup4 = _input.ReadString();
					break;
				}
				// field: troopReturnTimeSeconds
				case 54: {
					this.troopReturnTimeSeconds = _input.ReadInt();
					break;
				}
				// Keys this class does not know are skipped rather than passed to a base reader,
				// so input with extra keys still loads. Their values are dropped and never written
				// back out.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Writes keys in ascending order and calls no base Write. A scalar or string is written
		/// only when it is not 0 or empty. For example, seededGold = 0 emits nothing and a later
		/// read leaves it at the default 0, while seededGold = 500 emits key 1 with 500.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.seededGold != 0) {
				_output.Write(1, this.seededGold);
			}
			if (this.seededPlatinum != 0) {
				_output.Write(2, this.seededPlatinum);
			}
			if (this.seededPremium != 0) {
				_output.Write(3, this.seededPremium);
			}
			if (this.seededStones != 0) {
				_output.Write(4, this.seededStones);
			}
			if (this.seededHonour != 0) {
				_output.Write(5, this.seededHonour);
			}
			if (this.seededAlloy != 0) {
				_output.Write(6, this.seededAlloy);
			}
			if (this.seededSpark != 0) {
				_output.Write(7, this.seededSpark);
			}
			if (this.seededOre13 != 0) {
				_output.Write(8, this.seededOre13);
			}
			if (this.seededCombinerSpark1 != 0) {
				_output.Write(9, this.seededCombinerSpark1);
			}
			if (this.stonesCap != 0) {
				_output.Write(10, this.stonesCap);
			}
			if (this.stoneRechargeTimeSeconds != 0) {
				_output.Write(11, this.stoneRechargeTimeSeconds);
			}
			if (this.initialFreeBattleStoneTopups != 0) {
				_output.Write(12, this.initialFreeBattleStoneTopups);
			}
			if (this.maximumSpark != 0) {
				_output.Write(13, this.maximumSpark);
			}
			if (this.maximumCombinerSpark1 != 0) {
				_output.Write(14, this.maximumCombinerSpark1);
			}
			if (this.eliteModeHonourThreshold != 0) {
				_output.Write(15, this.eliteModeHonourThreshold);
			}
			if (this.minPlayerName != 0) {
				_output.Write(16, this.minPlayerName);
			}
			if (this.maxPlayerName != 0) {
				_output.Write(17, this.maxPlayerName);
			}
			if (this.maxAllianceName != 0) {
				_output.Write(18, this.maxAllianceName);
			}
			if (this.maxChatMessageLength != 0) {
				_output.Write(19, this.maxChatMessageLength);
			}
			if (this.maxKickMemberCommentLength != 0) {
				_output.Write(20, this.maxKickMemberCommentLength);
			}
			if (this.maxRequestMembershipCommentLength != 0) {
				_output.Write(21, this.maxRequestMembershipCommentLength);
			}
			if (this.minDiamondConfirmation != 0) {
				_output.Write(22, this.minDiamondConfirmation);
			}
			if (this.maxTroopLevelExposedToPlayer != 0) {
				_output.Write(23, this.maxTroopLevelExposedToPlayer);
			}
			// Null means absent here: nothing is written, and a read leaves the field null.
			if (this.allianceCreateCost != null) {
				_output.Write(24, this.allianceCreateCost);
			}
			// IsNullOrEmpty covers both a null id and the "" initializer, so neither produces key
			// 25.
			if (!string.IsNullOrEmpty(this.allianceDefaultRole_id)) {
				_output.Write(25, this.allianceDefaultRole_id);
			}
			if (!string.IsNullOrEmpty(this.allianceCreatorRole_id)) {
				_output.Write(26, this.allianceCreatorRole_id);
			}
			if (!string.IsNullOrEmpty(this.defaultCanvasLayout_id)) {
				_output.Write(27, this.defaultCanvasLayout_id);
			}
			if (!string.IsNullOrEmpty(this.defaultCombinerIdentity_id)) {
				_output.Write(28, this.defaultCombinerIdentity_id);
			}
			if (!string.IsNullOrEmpty(this.defaultDroneTemplate_id)) {
				_output.Write(29, this.defaultDroneTemplate_id);
			}
			// Array fields go to the writer with no null or empty check, unlike the scalars around
			// them.
			_output.Write(30, this.workshopSlots);
			if (this.squadsAllowed != 0) {
				_output.Write(31, this.squadsAllowed);
			}
			_output.Write(32, this.combinedPowerToSquadSlots);
			_output.Write(33, this.baseRebuildingActions);
			_output.Write(34, this.resBarVisibility);
			if (!string.IsNullOrEmpty(this.troopDamage_id)) {
				_output.Write(35, this.troopDamage_id);
			}
			_output.Write(36, this.vfxDamageHealthThresholds);
			_output.Write(37, this.memberLastActivityThresholdsMins);
			_output.Write(38, this.chatBBCodeChannels);
			// WriteZ pairs with ReadIntsZ in cases 39 and 40. A plain Write here would no longer
			// match the reader.
			_output.WriteZ(39, this.ignoredErrorCodes);
			_output.WriteZ(40, this.passableUnityErrorCodes);
			if (this.networkBatchSize != 0) {
				_output.Write(41, this.networkBatchSize);
			}
			if (this.networkFlushInterval != 0) {
				_output.Write(42, this.networkFlushInterval);
			}
			if (this.networkConnectInterval != 0) {
				_output.Write(43, this.networkConnectInterval);
			}
			if (this.networkPollInterval != 0) {
				_output.Write(44, this.networkPollInterval);
			}
			if (this.minSendDelayAfterResponseMs != 0) {
				_output.Write(45, this.minSendDelayAfterResponseMs);
			}
			// Floats use the same zero test, so a timeout set to exactly 0 reads back the same as
			// one never set.
			if (this.gameCenterLoginTimeoutWithCintaSeconds != 0) {
				_output.Write(46, this.gameCenterLoginTimeoutWithCintaSeconds);
			}
			if (this.gameCenterLoginTimeoutWithoutCintaSeconds != 0) {
				_output.Write(47, this.gameCenterLoginTimeoutWithoutCintaSeconds);
			}
			if (this.logstashMaximumQueueSizeKB != 0) {
				_output.Write(48, this.logstashMaximumQueueSizeKB);
			}
			if (this.logstashMessageThrottleInitial != 0) {
				_output.Write(49, this.logstashMessageThrottleInitial);
			}
			if (this.logstashMessageThrottleMultiple != 0) {
				_output.Write(50, this.logstashMessageThrottleMultiple);
			}
			if (this.logstashSendErrorWaitTime != 0) {
				_output.Write(51, this.logstashSendErrorWaitTime);
			}
			if (this.abTestTrackerTutorialGroup != 0) {
				_output.Write(52, this.abTestTrackerTutorialGroup);
			}
			if (!string.IsNullOrEmpty(this.abTestTrackerGroup4)) {
				_output.Write(53, this.abTestTrackerGroup4);
			}
			// Key 54 is the highest one handled. Any higher key reaching ReadKey falls to Skip.
			if (this.troopReturnTimeSeconds != 0) {
				_output.Write(54, this.troopReturnTimeSeconds);
			}
		}
	}
}
