/*
 * Describes a player to attack. It holds battle identifiers and BattleType, a paid flag, a
 * PlayerTO with its village snapshot time, the initial setup and any replay progress, and raid
 * data. It also holds resources for a win and a loss, event points, perk id lists for both sides,
 * match-making stats and world triggers. ReadKey and Write share keys 1 to 17. Scalars at their
 * defaults, null objects and null or empty arrays are all left out.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class PlayerToAttackTO : RakshaItem {

		// Members
		public string battleId = "";
		public BattleType battleType;
		public string battleZoneId = "";
		public string campaignGroupId = "";
		/// <summary>
		/// Only true is written; false writes nothing and reads back as the default false.
		/// </summary>
		public bool paid;
		public PlayerTO player;
		public long villageSnapshotTimestamp;
		public BattleSetupTO initialBattleSetup;
		public BattleReplayTO progress;
		public RaidableTO raidable;
		/// <summary>
		/// winResources and lossResources share the Resource type and differ only by keys 11 and
		/// 12. Those keys must not be swapped between ReadKey and Write.
		/// </summary>
		public Resource[] winResources = new Resource[0];
		public Resource[] lossResources = new Resource[0];
		public int eventPointsOnWin;
		/// <summary>
		/// Perk id arrays start empty, and ReadStrings replaces the whole array for each key.
		/// </summary>
		public string[] attackerPerkIds = new string[0];
		public string[] defenderPerkIds = new string[0];
		public MatchMakingPickStats pickStats;
		public WorldTrigger[] triggers = new WorldTrigger[0];

		public PlayerToAttackTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleId
				case 1: {
					this.battleId = _input.ReadString();
					break;
				}
				// field: battleType
				case 2: {
					// Any integer is stored as a BattleType, named or not.
					this.battleType = (BattleType)_input.ReadInt();
					break;
				}
				// field: battleZoneId
				case 3: {
					this.battleZoneId = _input.ReadString();
					break;
				}
				// field: campaignGroupId
				case 4: {
					this.campaignGroupId = _input.ReadString();
					break;
				}
				// field: paid
				case 5: {
					this.paid = _input.ReadBool();
					break;
				}
				// field: player
				case 6: {
					this.player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
					break;
				}
				// field: villageSnapshotTimestamp
				case 7: {
					this.villageSnapshotTimestamp = _input.ReadLong();
					break;
				}
				// field: initialBattleSetup
				case 8: {
					this.initialBattleSetup = (BattleSetupTO)_input.ReadObject(typeof(BattleSetupTO));
					break;
				}
				// field: progress
				case 9: {
					this.progress = (BattleReplayTO)_input.ReadObject(typeof(BattleReplayTO));
					break;
				}
				// field: raidable
				case 10: {
					this.raidable = (RaidableTO)_input.ReadObject(typeof(RaidableTO));
					break;
				}
				// field: winResources
				case 11: {
					this.winResources = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: lossResources
				case 12: {
					this.lossResources = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: eventPointsOnWin
				case 13: {
					// An eventPointsOnWin of 0 is omitted and reads back as 0.
					this.eventPointsOnWin = _input.ReadInt();
					break;
				}
				// field: attackerPerkIds
				case 14: {
					this.attackerPerkIds = _input.ReadStrings();
					break;
				}
				// field: defenderPerkIds
				case 15: {
					this.defenderPerkIds = _input.ReadStrings();
					break;
				}
				// field: pickStats
				case 16: {
					this.pickStats = (MatchMakingPickStats)_input.ReadObject(typeof(MatchMakingPickStats));
					break;
				}
				// field: triggers
				case 17: {
					this.triggers = (WorldTrigger[])_input.ReadObjects(typeof(WorldTrigger));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Emits keys 1 to 17 in order, each guarded by its own default check. An object built with
		/// the constructor alone therefore writes nothing.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.battleId)) {
				_output.Write(1, this.battleId);
			}
			if (this.battleType != default(BattleType)) {
				_output.Write(2, (int)this.battleType);
			}
			if (!string.IsNullOrEmpty(this.battleZoneId)) {
				_output.Write(3, this.battleZoneId);
			}
			if (!string.IsNullOrEmpty(this.campaignGroupId)) {
				_output.Write(4, this.campaignGroupId);
			}
			if (this.paid) {
				_output.Write(5, this.paid);
			}
			if (this.player != null) {
				_output.Write(6, this.player);
			}
			if (this.villageSnapshotTimestamp != 0) {
				_output.Write(7, this.villageSnapshotTimestamp);
			}
			if (this.initialBattleSetup != null) {
				_output.Write(8, this.initialBattleSetup);
			}
			if (this.progress != null) {
				_output.Write(9, this.progress);
			}
			if (this.raidable != null) {
				_output.Write(10, this.raidable);
			}
			// Arrays are written only when non-null with at least one element, so a null array
			// reads back as an empty one, not null.
			if (this.winResources != null && this.winResources.Length > 0) {
				_output.Write(11, this.winResources);
			}
			if (this.lossResources != null && this.lossResources.Length > 0) {
				_output.Write(12, this.lossResources);
			}
			if (this.eventPointsOnWin != 0) {
				_output.Write(13, this.eventPointsOnWin);
			}
			if (this.attackerPerkIds != null && this.attackerPerkIds.Length > 0) {
				_output.Write(14, this.attackerPerkIds);
			}
			if (this.defenderPerkIds != null && this.defenderPerkIds.Length > 0) {
				_output.Write(15, this.defenderPerkIds);
			}
			// Like the other nested objects, pickStats stays null on the reader when it was null
			// here.
			if (this.pickStats != null) {
				_output.Write(16, this.pickStats);
			}
			if (this.triggers != null && this.triggers.Length > 0) {
				_output.Write(17, this.triggers);
			}
		}
	}
}
