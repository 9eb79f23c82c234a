/*
 * Carries a list of switch strings under key 1. ReadKey fills the list from ReadStrings and drops
 * every other key with Skip. Write emits key 1 only when the array is neither null nor empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpdateSwitches : RakshaItem {

		// Members
		public string[] switches = new string[0];

		public ReqUpdateSwitches()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: switches
				case 1: {
					this.switches = _input.ReadStrings();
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
			if (this.switches != null && this.switches.Length > 0) {
				_output.Write(1, this.switches);
			}
		}
	}
}
