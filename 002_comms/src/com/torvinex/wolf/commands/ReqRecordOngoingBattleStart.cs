/*
 * Carries a battle id, a BattleType and a BattleReplayTO as fields 1 to 3. The enum is sent as its
 * int value.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqRecordOngoingBattleStart : RakshaItem {

		// Members
		public string battleId = "";
		public BattleType battleType;
		public BattleReplayTO battleReplay;

		public ReqRecordOngoingBattleStart()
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
					this.battleType = (BattleType)_input.ReadInt();
					break;
				}
				// field: battleReplay
				case 3: {
					// The replay is read as a whole object of type BattleReplayTO; if field 3 is
					// absent, battleReplay stays null.
					this.battleReplay = (BattleReplayTO)_input.ReadObject(typeof(BattleReplayTO));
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
			// A default BattleType is left out, so a reader keeps its own default rather than
			// receiving an explicit 0.
			if (this.battleType != default(BattleType)) {
				_output.Write(2, (int)this.battleType);
			}
			if (this.battleReplay != null) {
				_output.Write(3, this.battleReplay);
			}
		}
	}
}
