/*
 * Holds secondary profile data: switches, tutorial group, counters, several long time values, a
 * client version string, battle setups, and arrays of timeline statuses, claimed items, rooster
 * data and completed quests. ReadKey decodes scalars directly, single records with ReadObject and
 * lists with ReadObjects or ReadStrings. Write emits the sixteen keys in order, skipping zero
 * numbers, empty strings, null records and empty or null arrays.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ProfileExtraTO : RakshaItem {

		// Members
		public string[] switches = new string[0];
		/// <summary>
		/// These counters are plain ints with ReadInt. A stored 0 is never sent and reads back as
		/// 0.
		/// </summary>
		public int tutorialGroup;
		public int nameChangesAvailable;
		public int freeBattleStoneTopups;
		/// <summary>
		/// The time fields are longs read with ReadLong. A value of 0 is not written, so a stored 0
		/// and a missing key read back alike.
		/// </summary>
		public long stonesHarvestTime;
		public long rateGameConfirmedTime;
		public long rateGameDismissedTime;
		/// <summary>
		/// This string starts empty. A null assigned later is not written and returns as an empty
		/// string.
		/// </summary>
		public string rateGameClientVersion = "";
		public long pushNotificationConfirmedTime;
		public long pushNotificationDismissedTime;
		/// <summary>
		/// previousBattleSetup and squadSelections share the BattleSetupTO type, but key 11 decodes
		/// one record while key 12 decodes an array. Swapping the keys would hand one shape to the
		/// other reader.
		/// </summary>
		public BattleSetupTO previousBattleSetup;
		/// <summary>
		/// Array fields start as zero-length arrays, so a profile read without these keys still
		/// exposes non-null, empty lists.
		/// </summary>
		public BattleSetupTO[] squadSelections = new BattleSetupTO[0];
		public TimelineStatusTO[] timelineStatuses = new TimelineStatusTO[0];
		public ScheduledChestRewardClaimTO[] claimedItems = new ScheduledChestRewardClaimTO[0];
		public RoosterDataTO[] roosterData = new RoosterDataTO[0];
		public CompletedQuestTO[] completedQuests = new CompletedQuestTO[0];

		public ProfileExtraTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: switches
				case 1: {
					this.switches = _input.ReadStrings();
					break;
				}
				// field: tutorialGroup
				case 2: {
					this.tutorialGroup = _input.ReadInt();
					break;
				}
				// field: nameChangesAvailable
				case 3: {
					this.nameChangesAvailable = _input.ReadInt();
					break;
				}
				// field: freeBattleStoneTopups
				case 4: {
					this.freeBattleStoneTopups = _input.ReadInt();
					break;
				}
				// field: stonesHarvestTime
				case 5: {
					this.stonesHarvestTime = _input.ReadLong();
					break;
				}
				// field: rateGameConfirmedTime
				case 6: {
					this.rateGameConfirmedTime = _input.ReadLong();
					break;
				}
				// field: rateGameDismissedTime
				case 7: {
					this.rateGameDismissedTime = _input.ReadLong();
					break;
				}
				// field: rateGameClientVersion
				case 8: {
					this.rateGameClientVersion = _input.ReadString();
					break;
				}
				// field: pushNotificationConfirmedTime
				case 9: {
					this.pushNotificationConfirmedTime = _input.ReadLong();
					break;
				}
				// field: pushNotificationDismissedTime
				case 10: {
					this.pushNotificationDismissedTime = _input.ReadLong();
					break;
				}
				// field: previousBattleSetup
				case 11: {
					this.previousBattleSetup = (BattleSetupTO)_input.ReadObject(typeof(BattleSetupTO));
					break;
				}
				// field: squadSelections
				case 12: {
					// Each list key replaces the field with the newly decoded array rather than
					// adding to the existing one.
					this.squadSelections = (BattleSetupTO[])_input.ReadObjects(typeof(BattleSetupTO));
					break;
				}
				// field: timelineStatuses
				case 13: {
					this.timelineStatuses = (TimelineStatusTO[])_input.ReadObjects(typeof(TimelineStatusTO));
					break;
				}
				// field: claimedItems
				case 14: {
					this.claimedItems = (ScheduledChestRewardClaimTO[])_input.ReadObjects(typeof(ScheduledChestRewardClaimTO));
					break;
				}
				// field: roosterData
				case 15: {
					this.roosterData = (RoosterDataTO[])_input.ReadObjects(typeof(RoosterDataTO));
					break;
				}
				// field: completedQuests
				case 16: {
					this.completedQuests = (CompletedQuestTO[])_input.ReadObjects(typeof(CompletedQuestTO));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// Arrays are written only when non-null and non-empty. The Length check alone would
			// throw if a caller had set the field to null.
			if (this.switches != null && this.switches.Length > 0) {
				_output.Write(1, this.switches);
			}
			if (this.tutorialGroup != 0) {
				_output.Write(2, this.tutorialGroup);
			}
			if (this.nameChangesAvailable != 0) {
				_output.Write(3, this.nameChangesAvailable);
			}
			if (this.freeBattleStoneTopups != 0) {
				_output.Write(4, this.freeBattleStoneTopups);
			}
			if (this.stonesHarvestTime != 0) {
				_output.Write(5, this.stonesHarvestTime);
			}
			if (this.rateGameConfirmedTime != 0) {
				_output.Write(6, this.rateGameConfirmedTime);
			}
			if (this.rateGameDismissedTime != 0) {
				_output.Write(7, this.rateGameDismissedTime);
			}
			if (!string.IsNullOrEmpty(this.rateGameClientVersion)) {
				_output.Write(8, this.rateGameClientVersion);
			}
			if (this.pushNotificationConfirmedTime != 0) {
				_output.Write(9, this.pushNotificationConfirmedTime);
			}
			if (this.pushNotificationDismissedTime != 0) {
				_output.Write(10, this.pushNotificationDismissedTime);
			}
			if (this.previousBattleSetup != null) {
				_output.Write(11, this.previousBattleSetup);
			}
			if (this.squadSelections != null && this.squadSelections.Length > 0) {
				_output.Write(12, this.squadSelections);
			}
			if (this.timelineStatuses != null && this.timelineStatuses.Length > 0) {
				_output.Write(13, this.timelineStatuses);
			}
			if (this.claimedItems != null && this.claimedItems.Length > 0) {
				_output.Write(14, this.claimedItems);
			}
			if (this.roosterData != null && this.roosterData.Length > 0) {
				_output.Write(15, this.roosterData);
			}
			if (this.completedQuests != null && this.completedQuests.Length > 0) {
				_output.Write(16, this.completedQuests);
			}
		}
	}
}
