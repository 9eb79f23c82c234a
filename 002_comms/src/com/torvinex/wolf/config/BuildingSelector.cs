/*
 * Holds building criteria: an upgrade path id, a level range, two three-way state flags and a tag.
 * The path id is resolved lazily from GameConfig, and only non-default fields are written.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BuildingSelector : RakshaItem {

		// Members
		public string upgradePath_id = "";
		public IntRange levelRange;
		public BooleanOrDontCare underConstruction;
		public BooleanOrDontCare readyToFinish;
		public string tag = "";

		private BuildingUpgradePath _upgradePath;

		[JsonIgnore]
		public BuildingUpgradePath upgradePath
		{
			get {
				if (_IsPropertyDirty(_upgradePath, upgradePath_id)) {
					_upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id);
				}
				return _upgradePath;
			}
		}

		public BuildingSelector()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: upgradePath_id
				case 1: {
					this.upgradePath_id = _input.ReadString();
					break;
				}
				// field: levelRange
				case 2: {
					this.levelRange = (IntRange)_input.ReadObject(typeof(IntRange));
					break;
				}
				// field: underConstruction
				case 3: {
					// Read as an int and cast, so a number with no named member is kept as an
					// unnamed enum value.
					this.underConstruction = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: readyToFinish
				case 4: {
					this.readyToFinish = (BooleanOrDontCare)_input.ReadInt();
					break;
				}
				// field: tag
				case 5: {
					this.tag = _input.ReadString();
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
			// levelRange has no initializer, so input without key 2 leaves it null, and null is
			// skipped here.
			if (this.levelRange != null) {
				_output.Write(2, this.levelRange);
			}
			// DONT_CARE equals default(BooleanOrDontCare), so only an explicit TRUE or FALSE
			// reaches the output. A missing key reads back as DONT_CARE.
			if (this.underConstruction != default(BooleanOrDontCare)) {
				_output.Write(3, (int)this.underConstruction);
			}
			if (this.readyToFinish != default(BooleanOrDontCare)) {
				_output.Write(4, (int)this.readyToFinish);
			}
			if (!string.IsNullOrEmpty(this.tag)) {
				_output.Write(5, this.tag);
			}
		}
	}
}
