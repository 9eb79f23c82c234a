/*
 * Moves a troop id, a long skipped time and a Resource cost as fields 1 to 3. Field 2 is read with
 * ReadLong to match the long value that Write passes.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPayToSkipTroopReturnTime : RakshaItem {

		// Members
		public string troopId = "";
		public long timeSkipped;
		public Resource cost;

		public ReqPayToSkipTroopReturnTime()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: timeSkipped
				case 2: {
					this.timeSkipped = _input.ReadLong();
					break;
				}
				// field: cost
				case 3: {
					this.cost = (Resource)_input.ReadObject(typeof(Resource));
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
			if (this.timeSkipped != 0) {
				_output.Write(2, this.timeSkipped);
			}
			// cost is written only when it is non-null. A read that never meets field 3 leaves
			// cost null, while the string fields start as empty instead.
			if (this.cost != null) {
				_output.Write(3, this.cost);
			}
		}
	}
}
