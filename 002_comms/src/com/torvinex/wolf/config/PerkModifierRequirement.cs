/*
 * A requirement on a perk modifier and a float range of values, stored under keys 3 and 4 above
 * the id key that RequirementTemplate handles.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PerkModifierRequirement : RequirementTemplate {

		// Members
		public PerkModifierType perkModifier;
		public FloatRange valueRange;

		public PerkModifierRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: perkModifier
				case 3: {
					this.perkModifier = (PerkModifierType)_input.ReadInt();
					break;
				}
				// field: valueRange
				case 4: {
					this.valueRange = (FloatRange)_input.ReadObject(typeof(FloatRange));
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
			// GoldPlundered is the only member and equals the default 0, so key 3 is emitted only
			// for an int value with no named member.
			if (this.perkModifier != default(PerkModifierType)) {
				_output.Write(3, (int)this.perkModifier);
			}
			if (this.valueRange != null) {
				_output.Write(4, this.valueRange);
			}
		}
	}
}
