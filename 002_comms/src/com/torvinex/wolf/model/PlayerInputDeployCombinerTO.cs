/*
 * Holds a combiner id and a float position for a deploy-combiner input. Each non-default field is
 * written under its key and read back by the matching ReadKey case.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerInputDeployCombinerTO : RakshaItem {

		// Members
		public string combinerId = "";
		public float x;
		public float y;

		public PlayerInputDeployCombinerTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combinerId
				case 1: {
					this.combinerId = _input.ReadString();
					break;
				}
				// field: x
				case 2: {
					this.x = _input.ReadFloat();
					break;
				}
				// field: y
				case 3: {
					this.y = _input.ReadFloat();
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
			// Each coordinate is checked on its own. A deploy at (0, 5) sends only key 3, and the
			// reader leaves x at 0f.
			if (this.x != 0f) {
				_output.Write(2, this.x);
			}
			if (this.y != 0f) {
				_output.Write(3, this.y);
			}
		}
	}
}
