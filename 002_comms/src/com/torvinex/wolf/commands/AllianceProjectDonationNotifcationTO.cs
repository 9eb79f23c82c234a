/*
 * Describes one donation to an alliance project: the project template, the donor's clide and name,
 * the amount this player gave and the running total. ReadKey and Write share key numbers 1 to 5,
 * and zero or empty members are left out.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class AllianceProjectDonationNotifcationTO : RakshaItem {

		// Members
		public string projectTemplateId = "";
		public string clide = "";
		public string playerName = "";
		public int playerDonated;
		public int totalDonated;

		public AllianceProjectDonationNotifcationTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: projectTemplateId
				case 1: {
					this.projectTemplateId = _input.ReadString();
					break;
				}
				// field: clide
				case 2: {
					this.clide = _input.ReadString();
					break;
				}
				// field: playerName
				case 3: {
					this.playerName = _input.ReadString();
					break;
				}
				// field: playerDonated
				case 4: {
					// Read as a plain int with no range check, so a negative amount is stored
					// unchanged.
					this.playerDonated = _input.ReadInt();
					break;
				}
				// field: totalDonated
				case 5: {
					this.totalDonated = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.projectTemplateId)) {
				_output.Write(1, this.projectTemplateId);
			}
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(2, this.clide);
			}
			if (!string.IsNullOrEmpty(this.playerName)) {
				_output.Write(3, this.playerName);
			}
			// Both counts are written only when non-zero. A zero reads back as the default 0, so
			// the value survives the round trip.
			if (this.playerDonated != 0) {
				_output.Write(4, this.playerDonated);
			}
			if (this.totalDonated != 0) {
				_output.Write(5, this.totalDonated);
			}
		}
	}
}
