using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class LiveImage : RakshaItem {

		// Members
		public string url = "";
		public string sprite = "";
		public com.torvinex.wolf.config.Bounds bounds;

		public LiveImage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: url
				case 1: {
					this.url = _input.ReadString();
					break;
				}
				// field: sprite
				case 2: {
					this.sprite = _input.ReadString();
					break;
				}
				// field: bounds
				case 3: {
					this.bounds = (com.torvinex.wolf.config.Bounds)_input.ReadObject(typeof(com.torvinex.wolf.config.Bounds));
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
			if (!string.IsNullOrEmpty(this.url)) {
				_output.Write(1, this.url);
			}
			if (!string.IsNullOrEmpty(this.sprite)) {
				_output.Write(2, this.sprite);
			}
			if (this.bounds != null) {
				_output.Write(3, this.bounds);
			}
		}
	}

	public static class LiveImageExtensions {

		// An image is usable when it names a url or a sprite; a missing image is not.
		public static bool IsValid(this LiveImage image)
		{
			return image != null && (!string.IsNullOrEmpty(image.url) || !string.IsNullOrEmpty(image.sprite));
		}
	}
}
