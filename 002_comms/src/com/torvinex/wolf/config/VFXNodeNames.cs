/*
 * Pairs a VFXNodeType with a list of node names and round-trips both through the keyed proto
 * stream that RakshaItem reads and writes.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class VFXNodeNames : RakshaItem {

		// Members
		public VFXNodeType type;
		public string[] nodeNames = new string[0];

		public VFXNodeNames()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					this.type = (VFXNodeType)_input.ReadInt();
					break;
				}
				// field: nodeNames
				case 2: {
					this.nodeNames = _input.ReadStrings();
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
			// None is never written, since a reader that never sees key 1 keeps the default None
			// anyway.
			if (this.type != default(VFXNodeType)) {
				_output.Write(1, (int)this.type);
			}
			_output.Write(2, this.nodeNames);
		}
	}
}
