/*
 * Names a building upgrade path by id, with display text, a table of maximums per castle level, an
 * upgrade sound name and a portrait scale. ReadKey and Write share keys 1 to 6.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class BuildingUpgradePath : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string description = "";
		public int[] maximumPerCastleLevel = new int[0];
		public string onUpgradeSound = "";
		public float ui3DPortraitScale;

		public BuildingUpgradePath()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: name
				case 2: {
					this.name = _input.ReadString();
					break;
				}
				// field: description
				case 3: {
					this.description = _input.ReadString();
					break;
				}
				// field: maximumPerCastleLevel
				case 4: {
					// Read with ReadIntsZ and written with WriteZ. These Z calls are the pair used
					// for this field, so keep them matched.
					this.maximumPerCastleLevel = _input.ReadIntsZ();
					break;
				}
				// field: onUpgradeSound
				case 5: {
					this.onUpgradeSound = _input.ReadString();
					break;
				}
				// field: ui3DPortraitScale
				case 6: {
					this.ui3DPortraitScale = _input.ReadFloat();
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(3, this.description);
			}
			// Written every time, even when the array is empty.
			_output.WriteZ(4, this.maximumPerCastleLevel);
			if (!string.IsNullOrEmpty(this.onUpgradeSound)) {
				_output.Write(5, this.onUpgradeSound);
			}
			// A scale of 0 is left out, and readers that find no key 6 get 0.
			if (this.ui3DPortraitScale != 0) {
				_output.Write(6, this.ui3DPortraitScale);
			}
		}
	}
}
