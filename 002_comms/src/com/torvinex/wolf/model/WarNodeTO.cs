/*
 * Names one node with its nodeId and clide strings as fields 1 and 2. Both are read with
 * ReadString and written only when non-empty, so a null one reads back as an empty string, its
 * initial value.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class WarNodeTO : RakshaItem {

		// Members
		public string nodeId = "";
		public string clide = "";

		public WarNodeTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: nodeId
				case 1: {
					this.nodeId = _input.ReadString();
					break;
				}
				// field: clide
				case 2: {
					this.clide = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.nodeId)) {
				_output.Write(1, this.nodeId);
			}
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(2, this.clide);
			}
		}
	}
}
