/*
 * Names a resource and carries its icon and portrait LiveImages, read from keys 1 to 3 and written
 * back only for the parts that are set.
 */
using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class ResourceVisual : RakshaItem {

		// Members
		public string name = "";
		public LiveImage iconImage;
		public LiveImage portraitImage;

		public ResourceVisual()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: name
				case 1: {
					this.name = _input.ReadString();
					break;
				}
				// field: iconImage
				case 2: {
					this.iconImage = (LiveImage)_input.ReadObject(typeof(LiveImage));
					break;
				}
				// field: portraitImage
				case 3: {
					this.portraitImage = (LiveImage)_input.ReadObject(typeof(LiveImage));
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
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(1, this.name);
			}
			// Either image may be null independently; a null image is skipped on write and stays
			// null on read, so callers must check each one before use.
			if (this.iconImage != null) {
				_output.Write(2, this.iconImage);
			}
			if (this.portraitImage != null) {
				_output.Write(3, this.portraitImage);
			}
		}
	}
}
