/*
 * Carries one PersonalFlag object as field 1, which is written only when it is non-null.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSetPersonalFlag : RakshaItem {

		// Members
		public PersonalFlag flag;

		public ReqSetPersonalFlag()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: flag
				case 1: {
					// If field 1 is missing, flag stays null rather than an empty object.
					this.flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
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
