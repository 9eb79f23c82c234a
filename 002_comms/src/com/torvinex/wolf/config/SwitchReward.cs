/*
 * A BaseReward that names a player switch through playerSwitch_id at key 3. The id is resolved
 * lazily to a PlayerSwitch. Other keys go to BaseReward.ReadKey, and Write emits the base fields
 * first.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class SwitchReward : BaseReward {

		// Members
		public string playerSwitch_id = "";

		private PlayerSwitch _playerSwitch;

		[JsonIgnore]
		public PlayerSwitch playerSwitch
		{
			get {
				if (_IsPropertyDirty(_playerSwitch, playerSwitch_id)) {
					// Uses the database method GetPlayerSwitcheById, name as given. The result is
					// cached until _IsPropertyDirty reports it out of step with playerSwitch_id.
					_playerSwitch = GetDb<GameConfig>().GetPlayerSwitcheById(playerSwitch_id);
				}
				return _playerSwitch;
			}
		}

		public SwitchReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: playerSwitch_id
				case 3: {
					this.playerSwitch_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.playerSwitch_id)) {
				_output.Write(3, this.playerSwitch_id);
			}
		}
	}
}
