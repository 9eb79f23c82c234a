/*
 * Holds one contest node id as raksha field 1. Reading fills it from key 1 and skips other keys,
 * and writing emits it only when it is non-empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqAttackContestNode : RakshaItem {

		// Members
		public string contestNodeId = "";

		public ReqAttackContestNode()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: contestNodeId
				case 1: {
					this.contestNodeId = _input.ReadString();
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
			// An empty id sends nothing, which reads back as the empty default.
			if (!string.IsNullOrEmpty(this.contestNodeId)) {
				_output.Write(1, this.contestNodeId);
			}
		}
	}
}
