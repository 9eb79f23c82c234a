/*
 * Stores the animatedAttachments flag under key 1, reading it with ReadBool and discarding every
 * other key through Skip.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class DeviceProfileTemplate : RakshaItem {

		// Members
		public bool animatedAttachments;

		public DeviceProfileTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: animatedAttachments
				case 1: {
					this.animatedAttachments = _input.ReadBool();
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
			// Only true is written; an object read back without key 1 keeps false, so the round
			// trip still matches.
			if (this.animatedAttachments) {
				_output.Write(1, this.animatedAttachments);
			}
		}
	}
}
