/*
 * Pairs an id with a colour string, each written under key 1 or 2 only when non-empty. GameConfig
 * indexes these by id for GetFlagColourById.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class FlagColour : RakshaItem {

		// Members
		public string id = "";
		public string colour = "";

		public FlagColour()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: colour
				case 2: {
					// The colour text is stored exactly as read; nothing here parses or validates
					// it.
					this.colour = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.colour)) {
				_output.Write(2, this.colour);
			}
		}
	}
}
