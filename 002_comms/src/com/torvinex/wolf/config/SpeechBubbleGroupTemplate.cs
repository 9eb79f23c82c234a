using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class SpeechBubbleGroupTemplate : RakshaItem {

		// Members
		public SpeechBubbleTrigger trigger;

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
		}
	}
}
