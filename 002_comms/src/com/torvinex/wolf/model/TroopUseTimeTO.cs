/*
 * Records when a troop was last used: the troop id as field 1 and a long time as field 2. Write
 * omits an empty id and a zero time, and ReadKey sets only the keys that arrive, so omitted fields
 * keep their initial empty string and 0.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class TroopUseTimeTO : RakshaItem {

		// Members
		public string troopId = "";
		public long lastUsedTime;

		public TroopUseTimeTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: lastUsedTime
				case 2: {
					this.lastUsedTime = _input.ReadLong();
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
			if (!string.IsNullOrEmpty(this.troopId)) {
				_output.Write(1, this.troopId);
			}
			if (this.lastUsedTime != 0) {
				_output.Write(2, this.lastUsedTime);
			}
		}
	}
}
