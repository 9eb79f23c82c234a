/*
 * Carries one AllianceFlag object as field 1, which is written only when it is non-null.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSetAllianceFlag : RakshaItem {

		// Members
		public AllianceFlag flag;

		public ReqSetAllianceFlag()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: flag
				case 1: {
					// The object read is cast to AllianceFlag. If field 1 never arrives, flag
					// stays null.
					this.flag = (AllianceFlag)_input.ReadObject(typeof(AllianceFlag));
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
			if (this.flag != null) {
				_output.Write(1, this.flag);
			}
		}
	}
}
