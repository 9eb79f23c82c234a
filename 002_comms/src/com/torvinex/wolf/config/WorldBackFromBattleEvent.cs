/*
 * World event recording whether the battle was won, stored under key 2 after the WorldEvent base
 * fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WorldBackFromBattleEvent : WorldEvent {

		// Members
		public bool won;

		public WorldBackFromBattleEvent()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: won
				case 2: {
					this.won = _input.ReadBool();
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
			// false is omitted; a reader that lacks key 2 keeps the default false.
			if (this.won) {
				_output.Write(2, this.won);
			}
		}
	}
}
