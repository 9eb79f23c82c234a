/*
 * A TechniqueTemplate variant that adds returnDistance at key 15. Other keys go to
 * TechniqueTemplate.ReadKey. Write emits the base fields, then returnDistance when it is non-zero.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TechniqueScout : TechniqueTemplate {

		// Members
		public float returnDistance;

		public TechniqueScout()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: returnDistance
				case 15: {
					this.returnDistance = _input.ReadFloat();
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
			if (this.returnDistance != 0) {
				_output.Write(15, this.returnDistance);
			}
		}
	}
}
