/*
 * Carries one string array, battleIds, as field 1.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqReconcileAttacks : RakshaItem {

		// Members
		public string[] battleIds = new string[0];

		public ReqReconcileAttacks()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleIds
				case 1: {
					this.battleIds = _input.ReadStrings();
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
			// A null or empty array is not written; reading an empty payload leaves the
			// initializer's empty array.
			if (this.battleIds != null && this.battleIds.Length > 0) {
				_output.Write(1, this.battleIds);
			}
		}
	}
}
