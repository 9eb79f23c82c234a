/*
 * Carries attackClide, a replay id and a BattleType as fields 1 to 3. The strings are sent only
 * when non-empty and the enum only when it is non-default.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqReplay : RakshaItem {

		// Members
		public string attackClide = "";
		public string replayId = "";
		public BattleType battleType;

		public ReqReplay()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: attackClide
				case 1: {
					this.attackClide = _input.ReadString();
					break;
				}
				// field: replayId
				case 2: {
					this.replayId = _input.ReadString();
					break;
				}
				// field: battleType
				case 3: {
					// The int from the wire is cast straight to BattleType with no range check.
					this.battleType = (BattleType)_input.ReadInt();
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
			// Null and empty attackClide are both omitted, and both read back as the empty string.
			if (!string.IsNullOrEmpty(this.attackClide)) {
				_output.Write(1, this.attackClide);
			}
			if (!string.IsNullOrEmpty(this.replayId)) {
				_output.Write(2, this.replayId);
			}
			if (this.battleType != default(BattleType)) {
				_output.Write(3, (int)this.battleType);
			}
		}
	}
}
