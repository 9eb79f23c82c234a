/*
 * Records a completed quest as its id and completedTime, under keys 1 and 2.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class CompletedQuestTO : RakshaItem {

		// Members
		public string id = "";
		public long completedTime;

		public CompletedQuestTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: completedTime
				case 2: {
					this.completedTime = _input.ReadLong();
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// A completedTime of 0 is not written and reads back as 0, so 0 cannot be told apart
			// from a missing time.
			if (this.completedTime != 0) {
				_output.Write(2, this.completedTime);
			}
		}
	}
}
