/*
 * Groups speech bubble lines under one trigger: a nested SpeechBubbleTrigger object at key 1 and a
 * string array at key 2. Unknown keys are skipped on read. Write omits a null trigger and an empty
 * line list.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class SpeechBubbleGroupTemplate : RakshaItem {

		// Members
		public SpeechBubbleTrigger trigger;
		public string[] lines = new string[0];

		public SpeechBubbleGroupTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: trigger
				case 1: {
					this.trigger = (SpeechBubbleTrigger)_input.ReadObject(typeof(SpeechBubbleTrigger));
					break;
				}
				// field: lines
				case 2: {
					this.lines = _input.ReadStrings();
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
			if (this.trigger != null) {
				_output.Write(1, this.trigger);
			}
			// Unlike other array fields in these config types, lines is written only when it is
			// non-null and has at least one entry. An absent key leaves the empty-array
			// initializer in place.
			if (this.lines != null && this.lines.Length > 0) {
				_output.Write(2, this.lines);
			}
		}
	}
}
