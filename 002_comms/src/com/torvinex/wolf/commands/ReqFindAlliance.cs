/*
 * Searches for an alliance by name and faction strings. Either can be left empty, in which case
 * its key is left out and the reader keeps "".
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqFindAlliance : RakshaItem {

		// Members
		public string name = "";
		public string faction = "";

		public ReqFindAlliance()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: name
				case 1: {
					this.name = _input.ReadString();
					break;
				}
				// field: faction
				case 2: {
					this.faction = _input.ReadString();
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
			// Because IsNullOrEmpty is used, a null name is treated the same as an empty one.
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(1, this.name);
			}
			if (!string.IsNullOrEmpty(this.faction)) {
				_output.Write(2, this.faction);
			}
		}
	}
}
