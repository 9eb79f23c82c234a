/*
 * A BaseAction that adds a replay id, the attackerClide string and a battle type at keys 2 to 4.
 * Any other key is passed to BaseAction.ReadKey. Write emits the base fields first and then these
 * three, each only when non-default.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ShowReplayAction : BaseAction {

		// Members
		public string replayId = "";
		public string attackerClide = "";
		public BattleType battleType;

		public ShowReplayAction()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: replayId
				case 2: {
					this.replayId = _input.ReadString();
					break;
				}
				// field: attackerClide
				case 3: {
					this.attackerClide = _input.ReadString();
					break;
				}
				// field: battleType
				case 4: {
					// The enum travels as a plain int. The cast keeps whatever int arrives,
					// whether or not BattleType defines it.
					this.battleType = (BattleType)_input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.replayId)) {
				_output.Write(2, this.replayId);
			}
			if (!string.IsNullOrEmpty(this.attackerClide)) {
				_output.Write(3, this.attackerClide);
			}
			// default(BattleType) is the enum's 0 value. It is omitted here and reads back as 0
			// because the field starts at its default.
			if (this.battleType != default(BattleType)) {
				_output.Write(4, (int)this.battleType);
			}
		}
	}
}
