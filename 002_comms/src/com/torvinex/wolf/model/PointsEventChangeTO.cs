/*
 * Reports a change in points-event standing: the updated participation record, the contributor's
 * clide and the points that contributor added. ReadKey fills these by key, and Write leaves out
 * unset or zero values.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PointsEventChangeTO : RakshaItem {

		// Members
		public PointsEventParticipationTO eventParticipation;
		/// <summary>
		/// contributorClide starts as an empty string, so a change read without key 2 still holds a
		/// non-null value.
		/// </summary>
		public string contributorClide = "";
		public int contributorPoints;

		public PointsEventChangeTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: eventParticipation
				case 1: {
					this.eventParticipation = (PointsEventParticipationTO)_input.ReadObject(typeof(PointsEventParticipationTO));
					break;
				}
				// field: contributorClide
				case 2: {
					this.contributorClide = _input.ReadString();
					break;
				}
				// field: contributorPoints
				case 3: {
					this.contributorPoints = _input.ReadInt();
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
			if (this.eventParticipation != null) {
				_output.Write(1, this.eventParticipation);
			}
			if (!string.IsNullOrEmpty(this.contributorClide)) {
				_output.Write(2, this.contributorClide);
			}
			// A contribution of 0 is not written and reads back as 0. Negative values differ from
			// zero, so they are sent.
			if (this.contributorPoints != 0) {
				_output.Write(3, this.contributorPoints);
			}
		}
	}
}
