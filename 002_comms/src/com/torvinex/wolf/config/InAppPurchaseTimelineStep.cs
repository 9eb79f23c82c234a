/*
 * Base step of a purchase timeline: an id plus three integer timings, duration, countdownBefore
 * and cooldownAfter, whose units the code does not fix. It derives from DerivedRakshaItem and uses
 * keys 2 to 5. Subclasses continue from key 6 and pass other keys down to this ReadKey.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class InAppPurchaseTimelineStep : DerivedRakshaItem {

		// Members
		public string id = "";
		public int duration;
		public int countdownBefore;
		public int cooldownAfter;

		public InAppPurchaseTimelineStep()
		{
		}

		/// <summary>
		/// Builds an instance through the base class's generic Create helper, reading from the
		/// given input.
		/// </summary>
		public static InAppPurchaseTimelineStep ReadAndCreate(ProtoInput _input) {
			return Create<InAppPurchaseTimelineStep>(_input);
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 2: {
					this.id = _input.ReadString();
					break;
				}
				// field: duration
				case 3: {
					this.duration = _input.ReadInt();
					break;
				}
				// field: countdownBefore
				case 4: {
					this.countdownBefore = _input.ReadInt();
					break;
				}
				// field: cooldownAfter
				case 5: {
					this.cooldownAfter = _input.ReadInt();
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
			// The base class writes its part first, before keys 2 to 5.
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(2, this.id);
			}
			if (this.duration != 0) {
				_output.Write(3, this.duration);
			}
			if (this.countdownBefore != 0) {
				_output.Write(4, this.countdownBefore);
			}
			if (this.cooldownAfter != 0) {
				_output.Write(5, this.cooldownAfter);
			}
		}
	}
}
