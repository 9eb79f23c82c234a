using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EntityOffensiveAbilityTemplate : RakshaItem {

		// Members
		public DamageInfo damage;

		public EntityOffensiveAbilityTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: damage
				case 1: {
					this.damage = (DamageInfo)_input.ReadObject(typeof(DamageInfo));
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
			if (this.damage != null) {
				_output.Write(1, this.damage);
			}
		}
	}
}
