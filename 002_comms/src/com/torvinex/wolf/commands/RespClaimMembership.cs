/*
 * Bundles an AllianceTO, an array of ContestTO and a PointsEventParticipationTO under keys 1 to 3.
 * The object fields are read with ReadObject and written when non-null. The contest array is read
 * whole with ReadObjects and written only when non-empty.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespClaimMembership : RakshaItem {

		// Members
		public AllianceTO alliance;
		public ContestTO[] contests = new ContestTO[0];
		public PointsEventParticipationTO eventParticipation;

		public RespClaimMembership()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: alliance
				case 1: {
					this.alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
					break;
				}
				// field: contests
				case 2: {
					// The contest array is replaced outright, not merged with the array held
					// before.
					this.contests = (ContestTO[])_input.ReadObjects(typeof(ContestTO));
					break;
				}
				// field: eventParticipation
				case 3: {
					this.eventParticipation = (PointsEventParticipationTO)_input.ReadObject(typeof(PointsEventParticipationTO));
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
			if (this.alliance != null) {
				_output.Write(1, this.alliance);
			}
			if (this.contests != null && this.contests.Length > 0) {
				_output.Write(2, this.contests);
			}
			// eventParticipation is written independently of the other two fields, so it may be
			// present without them.
			if (this.eventParticipation != null) {
				_output.Write(3, this.eventParticipation);
			}
		}
	}
}
