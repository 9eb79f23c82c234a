/*
 * Represents one notification: an id, a NotificationType, a timestamp, and a set of optional
 * nested payloads. The payloads cover system messages, alliance updates, battle results, contest
 * and war updates, rewards, shield and stat changes, timeline bundle changes and chat. ReadKey
 * turns keys 4 to 20 into typed objects through ReadObject, and Write emits each non-null payload
 * under the same key. Nothing in the class ties type to which payload is set, so a consumer must
 * check each payload for null before using it.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class NotificationTO : RakshaItem {

		// Members
		public string id = "";
		/// <summary>
		/// Read and written like the other enums here: the 0 member is omitted on write, and any
		/// integer is accepted on read.
		/// </summary>
		public NotificationType type;
		public long timestamp;
		public SystemMessageTO systemMessage;
		public AllianceMembershipRequestTO membership;
		public AllianceTO allianceInfoUpdated;
		public AllianceLeagueChangeTO allianceLeagueChange;
		public BattleResultTO battleResult;
		public ContestParticipantUpdateTO contestParticipantUpdate;
		/// <summary>
		/// contestStateChange and warProgress share the ContestTO type but use keys 10 and 11.
		/// Their cases must keep distinct numbers for each value to land in the right member.
		/// </summary>
		public ContestTO contestStateChange;
		public ContestTO warProgress;
		public WarPlayerProgressUpdateTO warProgressUpdate;
		public PointsEventChangeTO pointsEventChange;
		public AllianceProjectDonationNotifcationTO projectDonation;
		public AllianceProjectStatusTO projectStatus;
		public RewardTO reward;
		public ShieldChangeTO shieldChanged;
		public StatChangeTO statChange;
		public TimelineBundlesChangeTO timelineBundlesChange;
		public ChatTO chat;

		public NotificationTO()
		{
		}

		/// <summary>
		/// Each nested case passes the member's class to ReadObject and casts back to that class,
		/// so changing a member's type means changing both places in that case.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					// The id is a string, and an empty one is treated as absent when written.
					this.id = _input.ReadString();
					break;
				}
				// field: type
				case 2: {
					this.type = (NotificationType)_input.ReadInt();
					break;
				}
				// field: timestamp
				case 3: {
					// Stored as a long read straight from the input with no conversion; its unit
					// is whatever the sender wrote.
					this.timestamp = _input.ReadLong();
					break;
				}
				// field: systemMessage
				case 4: {
					this.systemMessage = (SystemMessageTO)_input.ReadObject(typeof(SystemMessageTO));
					break;
				}
				// field: membership
				case 5: {
					this.membership = (AllianceMembershipRequestTO)_input.ReadObject(typeof(AllianceMembershipRequestTO));
					break;
				}
				// field: allianceInfoUpdated
				case 6: {
					this.allianceInfoUpdated = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
					break;
				}
				// field: allianceLeagueChange
				case 7: {
					this.allianceLeagueChange = (AllianceLeagueChangeTO)_input.ReadObject(typeof(AllianceLeagueChangeTO));
					break;
				}
				// field: battleResult
				case 8: {
					this.battleResult = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
					break;
				}
				// field: contestParticipantUpdate
				case 9: {
					this.contestParticipantUpdate = (ContestParticipantUpdateTO)_input.ReadObject(typeof(ContestParticipantUpdateTO));
					break;
				}
				// field: contestStateChange
				case 10: {
					this.contestStateChange = (ContestTO)_input.ReadObject(typeof(ContestTO));
					break;
				}
				// field: warProgress
				case 11: {
					this.warProgress = (ContestTO)_input.ReadObject(typeof(ContestTO));
					break;
				}
				// field: warProgressUpdate
				case 12: {
					this.warProgressUpdate = (WarPlayerProgressUpdateTO)_input.ReadObject(typeof(WarPlayerProgressUpdateTO));
					break;
				}
				// field: pointsEventChange
				case 13: {
					this.pointsEventChange = (PointsEventChangeTO)_input.ReadObject(typeof(PointsEventChangeTO));
					break;
				}
				// field: projectDonation
				case 14: {
					this.projectDonation = (AllianceProjectDonationNotifcationTO)_input.ReadObject(typeof(AllianceProjectDonationNotifcationTO));
					break;
				}
				// field: projectStatus
				case 15: {
					this.projectStatus = (AllianceProjectStatusTO)_input.ReadObject(typeof(AllianceProjectStatusTO));
					break;
				}
				// field: reward
				case 16: {
					this.reward = (RewardTO)_input.ReadObject(typeof(RewardTO));
					break;
				}
				// field: shieldChanged
				case 17: {
					this.shieldChanged = (ShieldChangeTO)_input.ReadObject(typeof(ShieldChangeTO));
					break;
				}
				// field: statChange
				case 18: {
					this.statChange = (StatChangeTO)_input.ReadObject(typeof(StatChangeTO));
					break;
				}
				// field: timelineBundlesChange
				case 19: {
					this.timelineBundlesChange = (TimelineBundlesChangeTO)_input.ReadObject(typeof(TimelineBundlesChangeTO));
					break;
				}
				// field: chat
				case 20: {
					// chat uses the highest key, so any further payload needs a number of 21 or
					// above, added to both ReadKey and Write.
					this.chat = (ChatTO)_input.ReadObject(typeof(ChatTO));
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
		/// Writes id, type and timestamp first, then each payload in key order from 4 to 20. A
		/// payload set to null writes nothing and arrives null at the reader.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (this.type != default(NotificationType)) {
				_output.Write(2, (int)this.type);
			}
			if (this.timestamp != 0) {
				_output.Write(3, this.timestamp);
			}
			if (this.systemMessage != null) {
				_output.Write(4, this.systemMessage);
			}
			if (this.membership != null) {
				_output.Write(5, this.membership);
			}
			if (this.allianceInfoUpdated != null) {
				_output.Write(6, this.allianceInfoUpdated);
			}
			if (this.allianceLeagueChange != null) {
				_output.Write(7, this.allianceLeagueChange);
			}
			if (this.battleResult != null) {
				_output.Write(8, this.battleResult);
			}
			if (this.contestParticipantUpdate != null) {
				_output.Write(9, this.contestParticipantUpdate);
			}
			if (this.contestStateChange != null) {
				_output.Write(10, this.contestStateChange);
			}
			if (this.warProgress != null) {
				_output.Write(11, this.warProgress);
			}
			if (this.warProgressUpdate != null) {
				_output.Write(12, this.warProgressUpdate);
			}
			if (this.pointsEventChange != null) {
				_output.Write(13, this.pointsEventChange);
			}
			if (this.projectDonation != null) {
				_output.Write(14, this.projectDonation);
			}
			if (this.projectStatus != null) {
				_output.Write(15, this.projectStatus);
			}
			if (this.reward != null) {
				_output.Write(16, this.reward);
			}
			if (this.shieldChanged != null) {
				_output.Write(17, this.shieldChanged);
			}
			if (this.statChange != null) {
				_output.Write(18, this.statChange);
			}
			if (this.timelineBundlesChange != null) {
				_output.Write(19, this.timelineBundlesChange);
			}
			if (this.chat != null) {
				_output.Write(20, this.chat);
			}
		}
	}
}
