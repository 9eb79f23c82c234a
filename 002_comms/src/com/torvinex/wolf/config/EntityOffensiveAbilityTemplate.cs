/*
 * Subtype of AbilityTemplate with no fields of its own; reading and writing are passed straight to
 * the base class.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class EntityOffensiveAbilityTemplate : AbilityTemplate {

		// Members

		public EntityOffensiveAbilityTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
		}
	}
}
