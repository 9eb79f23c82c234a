/*
 * Pairs a troop class with a maximum level and the id of a workshop building; both ids can be
 * looked up through GameConfig. Keys 1–3 are read and written, with empty ids and a zero maxLevel
 * left out.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TroopUpgradeLimit : RakshaItem {

		// Members
		public string troopClass_id = "";
		public int maxLevel;
		public string workshop_id = "";

		private TroopClass _troopClass;

		[JsonIgnore]
		public TroopClass troopClass
		{
			get {
				if (_IsPropertyDirty(_troopClass, troopClass_id)) {
					_troopClass = GetDb<GameConfig>().GetTroopClassById(troopClass_id);
				}
				return _troopClass;
			}
		}

		private BuildingTemplate _workshop;

		[JsonIgnore]
		public BuildingTemplate workshop
		{
			get {
				// The building is looked up with GetBuildingById only when _IsPropertyDirty
				// returns true. Otherwise the cached building is returned.
				if (_IsPropertyDirty(_workshop, workshop_id)) {
					_workshop = GetDb<GameConfig>().GetBuildingById(workshop_id);
				}
				return _workshop;
			}
		}

		public TroopUpgradeLimit()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopClass_id
				case 1: {
					this.troopClass_id = _input.ReadString();
					break;
				}
				// field: maxLevel
				case 2: {
					this.maxLevel = _input.ReadInt();
					break;
				}
				// field: workshop_id
				case 3: {
					this.workshop_id = _input.ReadString();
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
			// A maxLevel of 0 is not written and reads back as 0, the field default.
			if (this.maxLevel != 0) {
				_output.Write(2, this.maxLevel);
			}
			if (!string.IsNullOrEmpty(this.workshop_id)) {
				_output.Write(3, this.workshop_id);
			}
		}
	}
}
