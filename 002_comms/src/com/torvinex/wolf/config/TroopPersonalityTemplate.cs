/*
 * Holds the speech bubble groups of a troop personality, read from and written to key 1 as an
 * array of SpeechBubbleGroupTemplate. Other keys are skipped.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TroopPersonalityTemplate : RakshaItem {

		// Members
		public SpeechBubbleGroupTemplate[] speechBubbleGroups = new SpeechBubbleGroupTemplate[0];

		public TroopPersonalityTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: speechBubbleGroups
				case 1: {
					this.speechBubbleGroups = (SpeechBubbleGroupTemplate[])_input.ReadObjects(typeof(SpeechBubbleGroupTemplate));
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
			// The array is written even when it is empty.
			_output.Write(1, this.speechBubbleGroups);
		}
	}
}
