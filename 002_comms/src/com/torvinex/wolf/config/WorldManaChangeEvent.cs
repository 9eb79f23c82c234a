/*
 * World event carrying a new mana range as an IntRange object under key 2, after the WorldEvent
 * base fields.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class WorldManaChangeEvent : WorldEvent {

		// Members
		public IntRange newMana;

		public WorldManaChangeEvent()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: newMana
				case 2: {
					this.newMana = (IntRange)_input.ReadObject(typeof(IntRange));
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
			// A null range is left out, and a reader then keeps newMana null.
			if (this.newMana != null) {
				_output.Write(2, this.newMana);
			}
		}
	}
}
