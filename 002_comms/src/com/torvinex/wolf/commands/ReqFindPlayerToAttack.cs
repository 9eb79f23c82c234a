/*
 * Asks for an opponent for a battle described by its type, zone id, stage number, the client's
 * search timestamp and a nested BattleSetupTO. Each field is written only when it differs from its
 * default, and unknown keys are skipped on read so extra keys in the input do not stop decoding.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqFindPlayerToAttack : RakshaItem {

		// Members
		public BattleType battleType;
		public string battleZoneId = "";
		public int battleStage;
		public long clientFindTime;
		public BattleSetupTO battleSetup;

		public ReqFindPlayerToAttack()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleType
				case 1: {
					// The int is cast straight to BattleType, so values outside the declared
					// members are kept as they are.
					this.battleType = (BattleType)_input.ReadInt();
					break;
				}
				// field: battleZoneId
				case 2: {
					this.battleZoneId = _input.ReadString();
					break;
				}
				// field: battleStage
				case 3: {
					this.battleStage = _input.ReadInt();
					break;
				}
				// field: clientFindTime
				case 4: {
					this.clientFindTime = _input.ReadLong();
					break;
				}
				// field: battleSetup
				case 5: {
					this.battleSetup = (BattleSetupTO)_input.ReadObject(typeof(BattleSetupTO));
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
			// Because the default BattleType is left out, the enum's zero member cannot be told
			// apart from an unset type.
			if (this.battleType != default(BattleType)) {
				_output.Write(1, (int)this.battleType);
			}
			if (!string.IsNullOrEmpty(this.battleZoneId)) {
				_output.Write(2, this.battleZoneId);
			}
			if (this.battleStage != 0) {
				_output.Write(3, this.battleStage);
			}
			if (this.clientFindTime != 0) {
				_output.Write(4, this.clientFindTime);
			}
			if (this.battleSetup != null) {
				_output.Write(5, this.battleSetup);
			}
		}
	}
}
