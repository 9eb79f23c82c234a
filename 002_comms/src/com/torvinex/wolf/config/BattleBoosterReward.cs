/*
 * Reward granting a battle boost by id on key 3, after BaseReward's key 2. The boost property
 * resolves that id through GameConfig's GetBoostById into a BattleBoost and caches it.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BattleBoosterReward : BaseReward {

		// Members
		public string boost_id = "";

		private BattleBoost _boost;

		[JsonIgnore]
		public BattleBoost boost
		{
			get {
				if (_IsPropertyDirty(_boost, boost_id)) {
					_boost = GetDb<GameConfig>().GetBoostById(boost_id);
				}
				return _boost;
			}
		}

		public BattleBoosterReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: boost_id
				case 3: {
					this.boost_id = _input.ReadString();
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
			// Base fields are written first, so the base key precedes key 3 in the output.
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.boost_id)) {
				_output.Write(3, this.boost_id);
			}
		}
	}
}
