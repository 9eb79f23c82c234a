/*
 * Reports the state of one alliance project: the template id, whether it is completed, the total
 * donated, the current perk ids and the per-player donation records. ReadKey fills these from keys
 * 1 to 5, handing key 5 to ReadObjects as an AllianceProjectDonationTO array. Write emits the
 * non-default fields under the same keys.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceProjectStatusTO : RakshaItem {

		// Members
		public string projectTemplateId = "";
		public bool completed;
		public int totalDonated;
		public string[] currentPerkIds = new string[0];
		public AllianceProjectDonationTO[] donations = new AllianceProjectDonationTO[0];

		public AllianceProjectStatusTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: projectTemplateId
				case 1: {
					this.projectTemplateId = _input.ReadString();
					break;
				}
				// field: completed
				case 2: {
					this.completed = _input.ReadBool();
					break;
				}
				// field: totalDonated
				case 3: {
					this.totalDonated = _input.ReadInt();
					break;
				}
				// field: currentPerkIds
				case 4: {
					this.currentPerkIds = _input.ReadStrings();
					break;
				}
				// field: donations
				case 5: {
					this.donations = (AllianceProjectDonationTO[])_input.ReadObjects(typeof(AllianceProjectDonationTO));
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
			// completed is written only when true, so false is both the absent and the default
			// value.
			if (this.completed) {
				_output.Write(2, this.completed);
			}
			if (this.totalDonated != 0) {
				_output.Write(3, this.totalDonated);
			}
			// Null and empty arrays are skipped alike and decode to the empty initializers.
			if (this.currentPerkIds != null && this.currentPerkIds.Length > 0) {
				_output.Write(4, this.currentPerkIds);
			}
			if (this.donations != null && this.donations.Length > 0) {
				_output.Write(5, this.donations);
			}
		}
	}
}
