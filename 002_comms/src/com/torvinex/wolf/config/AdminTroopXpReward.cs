/*
 * Reward that carries a troop upgrade path id and an xp amount. It adds protocol keys 3 and 4 to
 * BaseReward's key 2, and resolves the id to a TroopUpgradePath from GameConfig on demand.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AdminTroopXpReward : BaseReward {

		// Members
		public string troopUpgradePath_id = "";
		public int xp;

		private TroopUpgradePath _troopUpgradePath;

		[JsonIgnore]
		public TroopUpgradePath troopUpgradePath
		{
			get {
				// The GameConfig lookup runs only when _IsPropertyDirty returns true for the
				// cached object and troopUpgradePath_id; otherwise repeated reads return the
				// cached result.
				if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)) {
					_troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id);
				}
				return _troopUpgradePath;
			}
		}

		public AdminTroopXpReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopUpgradePath_id
				case 3: {
					this.troopUpgradePath_id = _input.ReadString();
					break;
				}
				// field: xp
				case 4: {
					this.xp = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.troopUpgradePath_id)) {
				_output.Write(3, this.troopUpgradePath_id);
			}
			if (this.xp != 0) {
				_output.Write(4, this.xp);
			}
		}
	}
}
