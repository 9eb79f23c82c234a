using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class StunEffect : RakshaItem {

		// Members
		public FloatRange knockback;

		public StunEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: knockback
				case 1: {
					this.knockback = (FloatRange)_input.ReadObject(typeof(FloatRange));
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
			if (this.knockback != null) {
				_output.Write(1, this.knockback);
			}
		}
	}
}
