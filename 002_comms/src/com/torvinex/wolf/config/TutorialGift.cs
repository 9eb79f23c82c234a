/*
 * Holds a tutorial gift's id and its BaseReward array for the raksha tag stream: ReadKey maps tag
 * 1 and tag 2 to these fields, and any other tag is skipped.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TutorialGift : RakshaItem {

		// Members
		public string id = "";
		public BaseReward[] rewards = new BaseReward[0];

		public TutorialGift()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: rewards
				case 2: {
					this.rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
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
			// An empty or null id is not written, so reading the output back leaves id at its ""
			// default.
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			_output.Write(2, this.rewards);
		}
	}
}
