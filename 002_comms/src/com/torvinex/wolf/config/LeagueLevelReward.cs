/*
 * A BaseReward tied to a league level: key 3 holds the level, other keys go to BaseReward.ReadKey,
 * and Write adds a nonzero level after the base fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class LeagueLevelReward : BaseReward {

		// Members
		public int level;

		public LeagueLevelReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: level
				case 3: {
					this.level = _input.ReadInt();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (this.level != 0) {
				_output.Write(3, this.level);
			}
		}
	}
}
