/*
 * A reward carrying an amount of XP under key 3, after BaseReward's own fields; zero XP is left
 * out of the output.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PlayerXPReward : BaseReward {

		// Members
		public int xp;

		public PlayerXPReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: xp
				case 3: {
					this.xp = _input.ReadInt();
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
			// Negative amounts are still written.
			if (this.xp != 0) {
				_output.Write(3, this.xp);
			}
		}
	}
}
