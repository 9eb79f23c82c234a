/*
 * Places a building at integer coordinates x and y and links it by id to a BuildingUpgradePath,
 * which is looked up in GameConfig when upgradePath is read.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BuildingPosition : RakshaItem {

		// Members
		public string upgradePath_id = "";
		public int x;
		public int y;

		private BuildingUpgradePath _upgradePath;

		[JsonIgnore]
		public BuildingUpgradePath upgradePath
		{
			get {
				// Queries GetBuildingUpgradePathById only when _IsPropertyDirty returns true.
				// Otherwise it returns the cached path.
				if (_IsPropertyDirty(_upgradePath, upgradePath_id)) {
					_upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id);
				}
				return _upgradePath;
			}
		}

		public BuildingPosition()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: upgradePath_id
				case 1: {
					this.upgradePath_id = _input.ReadString();
					break;
				}
				// field: x
				case 2: {
					this.x = _input.ReadInt();
					break;
				}
				// field: y
				case 3: {
					this.y = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.upgradePath_id)) {
				_output.Write(1, this.upgradePath_id);
			}
			// Coordinates of 0 are left out. For example, a building at (0, 5) writes only key 3,
			// and reading it back leaves x at its default of 0.
			if (this.x != 0) {
				_output.Write(2, this.x);
			}
			if (this.y != 0) {
				_output.Write(3, this.y);
			}
		}
	}
}
