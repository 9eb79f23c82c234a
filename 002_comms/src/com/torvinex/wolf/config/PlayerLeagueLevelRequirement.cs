/*
 * A requirement that a player's league level lie in an IntRange, written as key 3 after the base
 * fields and omitted when null.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PlayerLeagueLevelRequirement : RequirementTemplate {

		// Members
		public IntRange levelRange;

		public PlayerLeagueLevelRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: levelRange
				case 3: {
					this.levelRange = (IntRange)_input.ReadObject(typeof(IntRange));
					break;
				}
				// Keys other than 3, including the id at key 2, go to RequirementTemplate.ReadKey.
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (this.levelRange != null) {
				_output.Write(3, this.levelRange);
			}
		}
	}
}
