/*
 * Carries a message, its translated text and a start and end time, read from and written to the
 * raksha proto stream under keys 1 to 4. Unknown keys are skipped, so extra fields don't break
 * decoding.
 */
using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class DebugMessage : RakshaItem {

		// Members
		public string message = "";
		public string translatedMessage = "";
		public uint startTime;
		public uint endTime;

		public DebugMessage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: message
				case 1: {
					this.message = _input.ReadString();
					break;
				}
				// field: translatedMessage
				case 2: {
					this.translatedMessage = _input.ReadString();
					break;
				}
				// field: startTime
				case 3: {
					this.startTime = _input.ReadUint();
					break;
				}
				// field: endTime
				case 4: {
					this.endTime = _input.ReadUint();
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
			if (!string.IsNullOrEmpty(this.message)) {
				_output.Write(1, this.message);
			}
			if (!string.IsNullOrEmpty(this.translatedMessage)) {
				_output.Write(2, this.translatedMessage);
			}
			// Zero times are left out of the output, and a reader that never sees keys 3 or 4
			// keeps the field at 0, so 0 round-trips as 0.
			if (this.startTime != 0) {
				_output.Write(3, this.startTime);
			}
			if (this.endTime != 0) {
				_output.Write(4, this.endTime);
			}
		}
	}
}
