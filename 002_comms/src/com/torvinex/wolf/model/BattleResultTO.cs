/*
 * Describes the outcome of one battle and moves it to and from the keyed stream. It covers
 * identifiers, both sides' names, factions, alliances and perks, and the win flag with destruction
 * figures. It also holds honour and event-point changes, raid data, troop experience and use
 * times, an optional replay and a reconciled flag. Nested AllianceTO and BattleReplayTO values are
 * read and written as whole objects by their own ReadKey and Write. Write omits every field at its
 * default, so a reader fills gaps with the starting values: "", null, empty arrays, 0 or false.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class BattleResultTO : RakshaItem {

		// Members
		public string battleId = "";
		/// <summary>
		/// Read by casting an integer and written as (int)type. Only the enum's default value is
		/// skipped by Write.
		/// </summary>
		public BattleType type;
		/// <summary>
		/// Kept as a double under key 3, unlike snapshotTimestamp, which is a long under key 4.
		/// Each must keep its own read and write pair.
		/// </summary>
		public double timestamp;
		public long snapshotTimestamp;
		public string battleZoneId = "";
		public string contestNodeId = "";
		public string campaignId = "";
		public string campaignGroupId = "";
		public string campaignNodeId = "";
		public string attackerClide = "";
		public string attackerName = "";
		public string attackerFaction = "";
		/// <summary>
		/// Null when key 13 was not sent. The defender's alliance under key 18 follows the same
		/// rule.
		/// </summary>
		public AllianceTO attackerAlliance;
		public string[] attackerPerkIds = new string[0];
		public string defenderClide = "";
		public string defenderName = "";
		public string defenderFaction = "";
		public AllianceTO defenderAlliance;
		public string[] defenderPerkIds = new string[0];
		/// <summary>
		/// Only true is ever written, so a false result and a missing key 20 read the same.
		/// </summary>
		public bool attackerWon;
		public float destruction;
		public float castleDestruction;
		/// <summary>
		/// The honour and event-point fields use ReadIntZ when read and WriteZ when written, not
		/// the plain int pair. The Z form must be kept on both sides, because mixing it with
		/// ReadInt or Write would decode a different number.
		/// </summary>
		public int attackerHonourChange;
		public int defenderHonourChange;
		public int beforeEventPointsBalance;
		public int afterEventPointsBalance;
		public int deltaEventPoints;
		public RaidableTO raidable;
		public RaidedTO raided;
		public TroopExperienceEarnedTO[] troopsExperienceEarned = new TroopExperienceEarnedTO[0];
		public TroopUseTimeTO[] troopLastUsedTimes = new TroopUseTimeTO[0];
		/// <summary>
		/// A whole BattleReplayTO nested under key 32; it stays null unless one is received.
		/// </summary>
		public BattleReplayTO replay;
		public bool reconciled;
		public string debugInfo = "";

		public BattleResultTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleId
				case 1: {
					this.battleId = _input.ReadString();
					break;
				}
				// field: type
				case 2: {
					// The cast keeps whatever integer arrives, including one outside BattleType's
					// names.
					this.type = (BattleType)_input.ReadInt();
					break;
				}
				// field: timestamp
				case 3: {
					this.timestamp = _input.ReadDouble();
					break;
				}
				// field: snapshotTimestamp
				case 4: {
					this.snapshotTimestamp = _input.ReadLong();
					break;
				}
				// field: battleZoneId
				case 5: {
					this.battleZoneId = _input.ReadString();
					break;
				}
				// field: contestNodeId
				case 6: {
					this.contestNodeId = _input.ReadString();
					break;
				}
				// field: campaignId
				case 7: {
					this.campaignId = _input.ReadString();
					break;
				}
				// field: campaignGroupId
				case 8: {
					this.campaignGroupId = _input.ReadString();
					break;
				}
				// field: campaignNodeId
				case 9: {
					this.campaignNodeId = _input.ReadString();
					break;
				}
				// field: attackerClide
				case 10: {
					this.attackerClide = _input.ReadString();
					break;
				}
				// field: attackerName
				case 11: {
					this.attackerName = _input.ReadString();
					break;
				}
				// field: attackerFaction
				case 12: {
					this.attackerFaction = _input.ReadString();
					break;
				}
				// field: attackerAlliance
				case 13: {
					// The nested alliance is read as a complete AllianceTO object. Its fields come
					// from its own key numbering, not from the numbers used here.
					this.attackerAlliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
					break;
				}
				// field: attackerPerkIds
				case 14: {
					this.attackerPerkIds = _input.ReadStrings();
					break;
				}
				// field: defenderClide
				case 15: {
					this.defenderClide = _input.ReadString();
					break;
				}
				// field: defenderName
				case 16: {
					this.defenderName = _input.ReadString();
					break;
				}
				// field: defenderFaction
				case 17: {
					this.defenderFaction = _input.ReadString();
					break;
				}
				// field: defenderAlliance
				case 18: {
					this.defenderAlliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
					break;
				}
				// field: defenderPerkIds
				case 19: {
					this.defenderPerkIds = _input.ReadStrings();
					break;
				}
				// field: attackerWon
				case 20: {
					this.attackerWon = _input.ReadBool();
					break;
				}
				// field: destruction
				case 21: {
					this.destruction = _input.ReadFloat();
					break;
				}
				// field: castleDestruction
				case 22: {
					this.castleDestruction = _input.ReadFloat();
					break;
				}
				// field: attackerHonourChange
				case 23: {
					// Paired with WriteZ under key 23. A change of 0 is never written, so the
					// reader keeps 0.
					this.attackerHonourChange = _input.ReadIntZ();
					break;
				}
				// field: defenderHonourChange
				case 24: {
					this.defenderHonourChange = _input.ReadIntZ();
					break;
				}
				// field: beforeEventPointsBalance
				case 25: {
					this.beforeEventPointsBalance = _input.ReadIntZ();
					break;
				}
				// field: afterEventPointsBalance
				case 26: {
					this.afterEventPointsBalance = _input.ReadIntZ();
					break;
				}
				// field: deltaEventPoints
				case 27: {
					this.deltaEventPoints = _input.ReadIntZ();
					break;
				}
				// field: raidable
				case 28: {
					// raidable and raided are separate nested objects under keys 28 and 29; either
					// one can be null on its own.
					this.raidable = (RaidableTO)_input.ReadObject(typeof(RaidableTO));
					break;
				}
				// field: raided
				case 29: {
					this.raided = (RaidedTO)_input.ReadObject(typeof(RaidedTO));
					break;
				}
				// field: troopsExperienceEarned
				case 30: {
					// Troop experience and last-used times arrive as arrays of their own item
					// types. The field keeps the empty starting array if its key is absent.
					this.troopsExperienceEarned = (TroopExperienceEarnedTO[])_input.ReadObjects(typeof(TroopExperienceEarnedTO));
					break;
				}
				// field: troopLastUsedTimes
				case 31: {
					this.troopLastUsedTimes = (TroopUseTimeTO[])_input.ReadObjects(typeof(TroopUseTimeTO));
					break;
				}
				// field: replay
				case 32: {
					this.replay = (BattleReplayTO)_input.ReadObject(typeof(BattleReplayTO));
					break;
				}
				// field: reconciled
				case 33: {
					this.reconciled = _input.ReadBool();
					break;
				}
				// field: debugInfo
				case 34: {
					this.debugInfo = _input.ReadString();
					break;
				}
				// Unknown keys are consumed and discarded so the following keys can still be read,
				// and no field changes.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Keys 10 to 14 carry the attacker and keys 15 to 19 the defender, in the same order: id,
		/// name, faction, alliance and perk ids. Keeping that pattern stops the two sides from
		/// being swapped by mistake.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.battleId)) {
				_output.Write(1, this.battleId);
			}
			if (this.type != default(BattleType)) {
				_output.Write(2, (int)this.type);
			}
			// Compared with 0d, so a timestamp of exactly 0 is left out and reads back as 0.
			if (this.timestamp != 0d) {
				_output.Write(3, this.timestamp);
			}
			if (this.snapshotTimestamp != 0) {
				_output.Write(4, this.snapshotTimestamp);
			}
			if (!string.IsNullOrEmpty(this.battleZoneId)) {
				_output.Write(5, this.battleZoneId);
			}
			if (!string.IsNullOrEmpty(this.contestNodeId)) {
				_output.Write(6, this.contestNodeId);
			}
			if (!string.IsNullOrEmpty(this.campaignId)) {
				_output.Write(7, this.campaignId);
			}
			if (!string.IsNullOrEmpty(this.campaignGroupId)) {
				_output.Write(8, this.campaignGroupId);
			}
			if (!string.IsNullOrEmpty(this.campaignNodeId)) {
				_output.Write(9, this.campaignNodeId);
			}
			if (!string.IsNullOrEmpty(this.attackerClide)) {
				_output.Write(10, this.attackerClide);
			}
			if (!string.IsNullOrEmpty(this.attackerName)) {
				_output.Write(11, this.attackerName);
			}
			if (!string.IsNullOrEmpty(this.attackerFaction)) {
				_output.Write(12, this.attackerFaction);
			}
			if (this.attackerAlliance != null) {
				_output.Write(13, this.attackerAlliance);
			}
			if (this.attackerPerkIds != null && this.attackerPerkIds.Length > 0) {
				_output.Write(14, this.attackerPerkIds);
			}
			if (!string.IsNullOrEmpty(this.defenderClide)) {
				_output.Write(15, this.defenderClide);
			}
			if (!string.IsNullOrEmpty(this.defenderName)) {
				_output.Write(16, this.defenderName);
			}
			if (!string.IsNullOrEmpty(this.defenderFaction)) {
				_output.Write(17, this.defenderFaction);
			}
			if (this.defenderAlliance != null) {
				_output.Write(18, this.defenderAlliance);
			}
			if (this.defenderPerkIds != null && this.defenderPerkIds.Length > 0) {
				_output.Write(19, this.defenderPerkIds);
			}
			// A bool is written only when true. For example, attackerWon false sends nothing, and
			// the reader's default false matches.
			if (this.attackerWon) {
				_output.Write(20, this.attackerWon);
			}
			// The float fields are compared with 0f, so a destruction of 0 is never sent. A value
			// such as 0.5 is sent under key 21.
			if (this.destruction != 0f) {
				_output.Write(21, this.destruction);
			}
			if (this.castleDestruction != 0f) {
				_output.Write(22, this.castleDestruction);
			}
			if (this.attackerHonourChange != 0) {
				_output.WriteZ(23, this.attackerHonourChange);
			}
			if (this.defenderHonourChange != 0) {
				_output.WriteZ(24, this.defenderHonourChange);
			}
			if (this.beforeEventPointsBalance != 0) {
				_output.WriteZ(25, this.beforeEventPointsBalance);
			}
			if (this.afterEventPointsBalance != 0) {
				_output.WriteZ(26, this.afterEventPointsBalance);
			}
			if (this.deltaEventPoints != 0) {
				_output.WriteZ(27, this.deltaEventPoints);
			}
			if (this.raidable != null) {
				_output.Write(28, this.raidable);
			}
			if (this.raided != null) {
				_output.Write(29, this.raided);
			}
			if (this.troopsExperienceEarned != null && this.troopsExperienceEarned.Length > 0) {
				_output.Write(30, this.troopsExperienceEarned);
			}
			if (this.troopLastUsedTimes != null && this.troopLastUsedTimes.Length > 0) {
				_output.Write(31, this.troopLastUsedTimes);
			}
			// The replay is written as one nested object only when present.
			if (this.replay != null) {
				_output.Write(32, this.replay);
			}
			if (this.reconciled) {
				_output.Write(33, this.reconciled);
			}
			if (!string.IsNullOrEmpty(this.debugInfo)) {
				_output.Write(34, this.debugInfo);
			}
		}
	}
}
