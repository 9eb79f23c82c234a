/*
 * Refers to a boost by boost_id, under key 1. The boost property fetches the BattleBoost from
 * GameConfig with GetBoostById and caches it. It queries again only when _IsPropertyDirty reports
 * the cache stale for the current id.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class OwnedBoost : RakshaItem {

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

		public OwnedBoost()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: boost_id
				case 1: {
					this.boost_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.boost_id)) {
				_output.Write(1, this.boost_id);
			}
		}
	}
}
