/*
 * Records an alliance membership request or change. It holds the status; the alliance's id, name
 * and flag; the requesting player's clide, name, role and comment; the name and role of a player
 * on the alliance side; and a timestamp. ReadKey maps keys 1 to 11 onto these fields, and Write
 * emits each one under the same key only when it differs from its default.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceMembershipRequestTO : RakshaItem {

		// Members
		public AllianceMembershipStatus status;
		public string allianceId = "";
		public string allianceName = "";
		public AllianceFlag allianceFlag;
		public string clide = "";
		public string playerName = "";
		public string role = "";
		public string comment = "";
		public string alliancePlayerName = "";
		public string alliancePlayerRole = "";
		public long timestamp;

		/// <summary>
		/// Several names alias existing values: PENDING, REQUESTED and requested all equal
		/// PENDING_APPROVAL (0), and Denied equals REJECTED (2). A status therefore compares equal
		/// under either name, and a switch cannot list an alias next to its original.
		/// </summary>
		public enum AllianceMembershipStatus
		{
			PENDING_APPROVAL = 0,
			APPROVED = 1,
			REJECTED = 2,
			CANCELLED = 3,
			ALLIANCE_FULL = 4,
			JOINED = 5,
			ROLE_CHANGE = 6,
			KICKED = 7,
			LEAVE = 8,
			PENDING = PENDING_APPROVAL,
			REQUESTED = PENDING_APPROVAL,
			requested = PENDING_APPROVAL,
			Denied = REJECTED
		}

		public AllianceMembershipRequestTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					// The cast keeps any int, so an unlisted value such as 9 stays 9 and is
					// written back unchanged.
					this.status = (AllianceMembershipStatus)_input.ReadInt();
					break;
				}
				// field: allianceId
				case 2: {
					this.allianceId = _input.ReadString();
					break;
				}
				// field: allianceName
				case 3: {
					this.allianceName = _input.ReadString();
					break;
				}
				// field: allianceFlag
				case 4: {
					this.allianceFlag = (AllianceFlag)_input.ReadObject(typeof(AllianceFlag));
					break;
				}
				// field: clide
				case 5: {
					this.clide = _input.ReadString();
					break;
				}
				// field: playerName
				case 6: {
					this.playerName = _input.ReadString();
					break;
				}
				// field: role
				case 7: {
					this.role = _input.ReadString();
					break;
				}
				// field: comment
				case 8: {
					this.comment = _input.ReadString();
					break;
				}
				// field: alliancePlayerName
				case 9: {
					this.alliancePlayerName = _input.ReadString();
					break;
				}
				// field: alliancePlayerRole
				case 10: {
					this.alliancePlayerRole = _input.ReadString();
					break;
				}
				// field: timestamp
				case 11: {
					this.timestamp = _input.ReadLong();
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
			// PENDING_APPROVAL is 0, the default, so a pending status is never written, and a
			// reader that sees no key 1 treats the request as pending.
			if (this.status != default(AllianceMembershipStatus)) {
				_output.Write(1, (int)this.status);
			}
			if (!string.IsNullOrEmpty(this.allianceId)) {
				_output.Write(2, this.allianceId);
			}
			if (!string.IsNullOrEmpty(this.allianceName)) {
				_output.Write(3, this.allianceName);
			}
			if (this.allianceFlag != null) {
				_output.Write(4, this.allianceFlag);
			}
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(5, this.clide);
			}
			if (!string.IsNullOrEmpty(this.playerName)) {
				_output.Write(6, this.playerName);
			}
			if (!string.IsNullOrEmpty(this.role)) {
				_output.Write(7, this.role);
			}
			if (!string.IsNullOrEmpty(this.comment)) {
				_output.Write(8, this.comment);
			}
			if (!string.IsNullOrEmpty(this.alliancePlayerName)) {
				_output.Write(9, this.alliancePlayerName);
			}
			if (!string.IsNullOrEmpty(this.alliancePlayerRole)) {
				_output.Write(10, this.alliancePlayerRole);
			}
			// The long timestamp is written whenever it is non-zero, negative values included; 0
			// is dropped and reads back as 0.
			if (this.timestamp != 0) {
				_output.Write(11, this.timestamp);
			}
		}
	}
}
