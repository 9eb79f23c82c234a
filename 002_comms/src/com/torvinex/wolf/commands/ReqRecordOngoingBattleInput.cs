/*
 * Carries a battle id, a BattleType and a PlayerInputTO array as fields 1 to 3. The enum travels
 * as an int: Write casts it to int and ReadKey casts the int back.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqRecordOngoingBattleInput : RakshaItem {

		// Members
		public string battleId = "";
		public BattleType battleType;
		public PlayerInputTO[] inputs = new PlayerInputTO[0];

		public ReqRecordOngoingBattleInput()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleId
				case 1: {
					this.battleId = _input.ReadString();
					break;
				}
				// field: battleType
				case 2: {
					// Casting an int to an enum never fails in C#, so any number read here is
					// stored even if BattleType names no such value.
					this.battleType = (BattleType)_input.ReadInt();
					break;
				}
				// field: inputs
				case 3: {
					this.inputs = (PlayerInputTO[])_input.ReadObjects(typeof(PlayerInputTO));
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
			if (!string.IsNullOrEmpty(this.battleId)) {
				_output.Write(1, this.battleId);
			}
			// The default BattleType, whose underlying value is 0, is never written; the
			// receiver's field stays at that same default.
			if (this.battleType != default(BattleType)) {
				_output.Write(2, (int)this.battleType);
			}
			if (this.inputs != null && this.inputs.Length > 0) {
				_output.Write(3, this.inputs);
			}
		}
	}
}
