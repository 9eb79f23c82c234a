/*
 * Holds a contest's id, current stage and stage end time, optional progress records and an array
 * of war nodes, and converts them to and from the keyed stream under keys 1 to 6. Write skips
 * empty strings, a zero end time, null progress objects and empty node arrays. The reader then
 * keeps "", 0, null and the empty array for those fields. ptProgress and klProgress use the same
 * types as the participant update record.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ContestTO : RakshaItem {

		// Members
		public string contestId = "";
		public string stageId = "";
		public long stageEndTime;
		public PTProgressItemTO ptProgress;
		public WarPlayerProgressTO klProgress;
		public WarNodeTO[] nodes = new WarNodeTO[0];

		public ContestTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: contestId
				case 1: {
					this.contestId = _input.ReadString();
					break;
				}
				// field: stageId
				case 2: {
					this.stageId = _input.ReadString();
					break;
				}
				// field: stageEndTime
				case 3: {
					// A stageEndTime of 0 is never sent, so on the reading side it cannot be told
					// apart from a missing key 3.
					this.stageEndTime = _input.ReadLong();
					break;
				}
				// field: ptProgress
				case 4: {
					this.ptProgress = (PTProgressItemTO)_input.ReadObject(typeof(PTProgressItemTO));
					break;
				}
				// field: klProgress
				case 5: {
					this.klProgress = (WarPlayerProgressTO)_input.ReadObject(typeof(WarPlayerProgressTO));
					break;
				}
				// field: nodes
				case 6: {
					// The nodes are read as a WarNodeTO array that replaces the starting empty
					// array.
					this.nodes = (WarNodeTO[])_input.ReadObjects(typeof(WarNodeTO));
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
			if (!string.IsNullOrEmpty(this.contestId)) {
				_output.Write(1, this.contestId);
			}
			if (!string.IsNullOrEmpty(this.stageId)) {
				_output.Write(2, this.stageId);
			}
			if (this.stageEndTime != 0) {
				_output.Write(3, this.stageEndTime);
			}
			if (this.ptProgress != null) {
				_output.Write(4, this.ptProgress);
			}
			if (this.klProgress != null) {
				_output.Write(5, this.klProgress);
			}
			// A null or empty nodes array sends nothing under key 6.
			if (this.nodes != null && this.nodes.Length > 0) {
				_output.Write(6, this.nodes);
			}
		}
	}
}
