/*
 * A requirement holding a ClientContext under key 3; other keys go to RequirementTemplate.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ContextRequirement : RequirementTemplate {

		// Members
		public ClientContext context;

		public ContextRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: context
				case 3: {
					// Built through ClientContext.ReadAndCreate rather than ReadObject with a
					// fixed type.
					this.context = ClientContext.ReadAndCreate(_input);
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
			if (this.context != null) {
				_output.Write(3, this.context);
			}
		}
	}
}
