/*
 * Holds a FloatRange knockback and an animation name, read and written under keys 1 and 2.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class DodgeProjectileEffect : RakshaItem {

		// Members
		public FloatRange knockback;
		public string animation = "";

		public DodgeProjectileEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: knockback
				case 1: {
					// The whole range is read as one nested object.
					this.knockback = (FloatRange)_input.ReadObject(typeof(FloatRange));
					break;
				}
				// field: animation
				case 2: {
					this.animation = _input.ReadString();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// A null knockback or an empty animation is omitted, and a reader then keeps null and an
		/// empty string.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.knockback != null) {
				_output.Write(1, this.knockback);
			}
			if (!string.IsNullOrEmpty(this.animation)) {
				_output.Write(2, this.animation);
			}
		}
	}
}
