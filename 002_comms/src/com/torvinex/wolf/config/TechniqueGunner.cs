/*
 * A TechniqueTemplate variant with a hit count and delays before and after firing, at keys 15 to
 * 17. Other keys go to TechniqueTemplate.ReadKey. Write emits base fields first, then these,
 * skipping any that are zero.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TechniqueGunner : TechniqueTemplate {

		// Members
		public int numHits;
		public float delayBeforeFiring;
		public float delayAfterFiring;

		public TechniqueGunner()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: numHits
				case 15: {
					this.numHits = _input.ReadInt();
					break;
				}
				// field: delayBeforeFiring
				case 16: {
					this.delayBeforeFiring = _input.ReadFloat();
					break;
				}
				// field: delayAfterFiring
				case 17: {
					this.delayAfterFiring = _input.ReadFloat();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// A delay of 0 is omitted and reads back as 0. Only non-zero delays appear in the stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (this.numHits != 0) {
				_output.Write(15, this.numHits);
			}
			if (this.delayBeforeFiring != 0) {
				_output.Write(16, this.delayBeforeFiring);
			}
			if (this.delayAfterFiring != 0) {
				_output.Write(17, this.delayAfterFiring);
			}
		}
	}
}
