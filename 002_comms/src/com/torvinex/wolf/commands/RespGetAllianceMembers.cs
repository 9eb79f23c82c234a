/*
 * Carries an array of AllianceMemberTO under key 1. The array is read in one ReadObjects call and
 * written only when non-empty.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespGetAllianceMembers : RakshaItem {

		// Members
		public AllianceMemberTO[] members = new AllianceMemberTO[0];

		public RespGetAllianceMembers()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: members
				case 1: {
					this.members = (AllianceMemberTO[])_input.ReadObjects(typeof(AllianceMemberTO));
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
			// A null array is written the same way as an empty one, as no key. A reader then keeps
			// the empty initializer.
			if (this.members != null && this.members.Length > 0) {
				_output.Write(1, this.members);
			}
		}
	}
}
