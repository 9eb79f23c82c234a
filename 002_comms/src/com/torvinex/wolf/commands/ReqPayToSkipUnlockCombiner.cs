/*
 * Carries a combiner id, a long time and a Resource cost as fields 1 to 3. Each field is written
 * only when it differs from its default, and read back by the same number.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPayToSkipUnlockCombiner : RakshaItem {

		// Members
		public string combinerId = "";
		public long skipAtTime;
		public Resource cost;

		public ReqPayToSkipUnlockCombiner()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combinerId
				case 1: {
					this.combinerId = _input.ReadString();
					break;
				}
				// field: skipAtTime
				case 2: {
					this.skipAtTime = _input.ReadLong();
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
			if (!string.IsNullOrEmpty(this.combinerId)) {
				_output.Write(1, this.combinerId);
			}
			// A skipAtTime of 0 is omitted, so a reader cannot tell a zero time from one that was
			// never set.
			if (this.skipAtTime != 0) {
				_output.Write(2, this.skipAtTime);
			}
			if (this.cost != null) {
				_output.Write(3, this.cost);
			}
		}
	}
}
