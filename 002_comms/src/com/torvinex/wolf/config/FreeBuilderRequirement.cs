/*
 * A requirement that carries a builder count under key 3, after the RequirementTemplate fields.
 * The second constructor passes a RakshaRoot to the base.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class FreeBuilderRequirement : RequirementTemplate {

		// Members
		public uint numberOfBuilders;

		public FreeBuilderRequirement()
		{
		}

		public FreeBuilderRequirement(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: numberOfBuilders
				case 3: {
					this.numberOfBuilders = _input.ReadUint();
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
			// A count of 0 is not written, and a read that finds no key 3 leaves the uint at 0, so
			// both cases read back as 0.
			if (this.numberOfBuilders != 0) {
				_output.Write(3, this.numberOfBuilders);
			}
		}
	}
}
