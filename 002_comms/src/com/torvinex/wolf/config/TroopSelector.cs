/*
 * Selects troops by class and level range: troopClass_id names the class, which is looked up
 * through GameConfig on demand, and troopLevel holds an IntRange. Both are read from keys 1–2 and
 * written only when set.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TroopSelector : RakshaItem {

		// Members
		public string troopClass_id = "";
		/// <summary>
		/// Stays null when key 2 is absent, and Write then leaves it out.
		/// </summary>
		public IntRange troopLevel;

		private TroopClass _troopClass;

		[JsonIgnore]
		public TroopClass troopClass
		{
			get {
				// Looks up the class only when _IsPropertyDirty returns true. Otherwise the cached
				// class is returned.
				if (_IsPropertyDirty(_troopClass, troopClass_id)) {
					_troopClass = GetDb<GameConfig>().GetTroopClassById(troopClass_id);
				}
				return _troopClass;
			}
		}

		public TroopSelector()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopClass_id
				case 1: {
					this.troopClass_id = _input.ReadString();
					break;
				}
				// field: troopLevel
				case 2: {
					this.troopLevel = (IntRange)_input.ReadObject(typeof(IntRange));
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
			if (!string.IsNullOrEmpty(this.troopClass_id)) {
				_output.Write(1, this.troopClass_id);
			}
			if (this.troopLevel != null) {
				_output.Write(2, this.troopLevel);
			}
		}
	}
}
