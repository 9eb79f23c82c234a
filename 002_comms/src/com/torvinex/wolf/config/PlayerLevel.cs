/*
 * Describes one player level: its number, the XP it needs and the rewards granted on reaching it,
 * read and written under keys 1 to 3.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PlayerLevel : RakshaItem {

		// Members
		public int level;
		public int xpRequired;
		public BaseReward[] levelupRewards = new BaseReward[0];

		public PlayerLevel()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: level
				case 1: {
					this.level = _input.ReadInt();
					break;
				}
				// field: xpRequired
				case 2: {
					this.xpRequired = _input.ReadInt();
					break;
				}
				// field: levelupRewards
				case 3: {
					// Each element is built through the BaseReward.ReadAndCreate factory instead
					// of plain construction by type.
					this.levelupRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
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
			if (this.level != 0) {
				_output.Write(1, this.level);
			}
			if (this.xpRequired != 0) {
				_output.Write(2, this.xpRequired);
			}
			// The array is written even when empty, unlike the zero-valued ints above it.
			_output.Write(3, this.levelupRewards);
		}
	}
}
