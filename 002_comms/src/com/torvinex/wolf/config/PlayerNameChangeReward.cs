/*
 * A reward carrying a count of name changes under key 3, after the fields BaseReward writes; a
 * count of 0 is omitted.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PlayerNameChangeReward : BaseReward {

		// Members
		public int changes;

		public PlayerNameChangeReward()
		{
		}

		/// <summary>
		/// Keys other than 3 go to BaseReward.ReadKey.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: changes
				case 3: {
					this.changes = _input.ReadInt();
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
			if (this.changes != 0) {
				_output.Write(3, this.changes);
			}
		}
	}
}
