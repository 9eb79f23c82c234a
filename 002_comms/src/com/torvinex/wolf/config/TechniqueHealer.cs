/*
 * A TechniqueTemplate variant with a cast limit and delays before and after spawning, at keys 15
 * to 17. Other keys go to TechniqueTemplate.ReadKey. Write emits base fields before these, each
 * only when non-zero.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TechniqueHealer : TechniqueTemplate {

		// Members
		public int maxNumCasts;
		public float delayBeforeSpawning;
		public float delayAfterSpawning;

		public TechniqueHealer()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: maxNumCasts
				case 15: {
					this.maxNumCasts = _input.ReadInt();
					break;
				}
				// field: delayBeforeSpawning
				case 16: {
					this.delayBeforeSpawning = _input.ReadFloat();
					break;
				}
				// field: delayAfterSpawning
				case 17: {
					this.delayAfterSpawning = _input.ReadFloat();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// maxNumCasts of 0 is not written. A fresh instance read back therefore holds 0 for it as
		/// well.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (this.maxNumCasts != 0) {
				_output.Write(15, this.maxNumCasts);
			}
			if (this.delayBeforeSpawning != 0) {
				_output.Write(16, this.delayBeforeSpawning);
			}
			if (this.delayAfterSpawning != 0) {
				_output.Write(17, this.delayAfterSpawning);
			}
		}
	}
}
