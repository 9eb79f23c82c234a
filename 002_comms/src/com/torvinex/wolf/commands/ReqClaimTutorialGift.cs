/*
 * Carries the single tutorial gift id being claimed. A null or empty id writes no fields at all,
 * and the message then reads back with tutorialGiftId left as "".
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqClaimTutorialGift : RakshaItem {

		// Members
		public string tutorialGiftId = "";

		public ReqClaimTutorialGift()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: tutorialGiftId
				case 1: {
					this.tutorialGiftId = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.tutorialGiftId)) {
				_output.Write(1, this.tutorialGiftId);
			}
		}
	}
}
