/*
 * Pairs a faction string with a foreground LiveImage, decoding each from its key and encoding only
 * the parts that are set.
 */
using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class FactionVisual : RakshaItem {

		// Members
		public string faction = "";
		public LiveImage foreground;

		public FactionVisual()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: faction
				case 1: {
					this.faction = _input.ReadString();
					break;
				}
				// field: foreground
				case 2: {
					this.foreground = (LiveImage)_input.ReadObject(typeof(LiveImage));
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
			if (!string.IsNullOrEmpty(this.faction)) {
				_output.Write(1, this.faction);
			}
			// A null foreground writes nothing for key 2, and reading such data leaves foreground
			// null, so callers must handle a missing image.
			if (this.foreground != null) {
				_output.Write(2, this.foreground);
			}
		}
	}
}
