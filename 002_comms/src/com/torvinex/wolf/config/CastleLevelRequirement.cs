/*
 * A requirement that adds a minimum castle level at key 3 on top of the RequirementTemplate
 * fields, which the base class reads and writes. The value uses the Z variants of read and write,
 * which must stay paired.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class CastleLevelRequirement : RequirementTemplate {

		// Members
		public int minCastleLevel;

		public CastleLevelRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: minCastleLevel
				case 3: {
					this.minCastleLevel = _input.ReadIntZ();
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
			if (this.minCastleLevel != 0) {
				_output.WriteZ(3, this.minCastleLevel);
			}
		}
	}
}
