/*
 * Carries a combiner id, a long start time, a target rank and a Resource array as fields 1 to 4.
 * ReadKey and Write pair each field with the same number, and defaults are omitted.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqRankUpCombiner : RakshaItem {

		// Members
		public string combinerId = "";
		public long startTime;
		public int upgradeToRank;
		public Resource[] costs = new Resource[0];

		public ReqRankUpCombiner()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combinerId
				case 1: {
					this.combinerId = _input.ReadString();
					break;
				}
				// field: startTime
				case 2: {
					this.startTime = _input.ReadLong();
					break;
				}
				// field: upgradeToRank
				case 3: {
					this.upgradeToRank = _input.ReadInt();
					break;
				}
				// field: costs
				case 4: {
					// The Resource array is read without an element factory and replaces costs
					// entirely; a repeated field 4 keeps only the last array read.
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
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
			if (this.startTime != 0) {
				_output.Write(2, this.startTime);
			}
			if (this.upgradeToRank != 0) {
				_output.Write(3, this.upgradeToRank);
			}
			// Null or empty costs write nothing, so the receiver sees the empty initializer array.
			if (this.costs != null && this.costs.Length > 0) {
				_output.Write(4, this.costs);
			}
		}
	}
}
