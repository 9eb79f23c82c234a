/*
 * Signals that a combiner level-up has finished, with the combiner id, the finish time and an
 * optional Resource cost. Zero times, empty ids and null costs are left off the wire.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqFinishLevelUpCombiner : RakshaItem {

		// Members
		public string combinerId = "";
		public long finishTime;
		public Resource cost;

		public ReqFinishLevelUpCombiner()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combinerId
				case 1: {
					this.combinerId = _input.ReadString();
					break;
				}
				// field: finishTime
				case 2: {
					this.finishTime = _input.ReadLong();
					break;
				}
				// field: cost
				case 3: {
					// When no cost key is present, cost stays null, so code reading this object
					// has to handle a missing cost.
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
			if (this.finishTime != 0) {
				_output.Write(2, this.finishTime);
			}
			if (this.cost != null) {
				_output.Write(3, this.cost);
			}
		}
	}
}
