/*
 * A requirement holding a minimum player level under key 3; a value of 0 is not written, so
 * reading it back leaves the field at 0.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PlayerLevelRequirement : RequirementTemplate {

		// Members
		public int minPlayerLevel;

		public PlayerLevelRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: minPlayerLevel
				case 3: {
					this.minPlayerLevel = _input.ReadInt();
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
			if (this.minPlayerLevel != 0) {
				_output.Write(3, this.minPlayerLevel);
			}
		}
	}
}
