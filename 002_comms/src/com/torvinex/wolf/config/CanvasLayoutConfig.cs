/*
 * Describes a canvas layout: width and height, cut amounts at the four corners, eight walkable
 * flags for the sides and corners, preset building positions, landing zones, and shuttle landing
 * and launch effects. ReadKey maps keys 1 to 19 onto the fields, and Write emits them under the
 * same keys, skipping zeros, false flags and empty ids. The two effect properties resolve their
 * asset ids through GameConfig when first read and keep the result.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CanvasLayoutConfig : RakshaItem {

		// Members
		public string id = "";
		/// <summary>
		/// Any int is accepted on read. A dimension of 0 is never written, so an absent key and a
		/// zero size read back the same.
		/// </summary>
		public int width;
		public int height;
		/// <summary>
		/// Corner cuts follow the same rule: they are written only when nonzero, so a layout with
		/// no cuts sends none of keys 4 to 7.
		/// </summary>
		public int cutTopLeft;
		public int cutTopRight;
		public int cutBottomLeft;
		public int cutBottomRight;
		/// <summary>
		/// The eight walkable flags are written only when true. A layout walkable on the top side
		/// alone sends just key 9, and every other flag reads back as false.
		/// </summary>
		public bool walkableTopLeft;
		public bool walkableTop;
		public bool walkableTopRight;
		public bool walkableRight;
		public bool walkableBottomRight;
		public bool walkableBottom;
		public bool walkableBottomLeft;
		public bool walkableLeft;
		public BuildingPosition[] setBuildingPositions = new BuildingPosition[0];
		public LandingPadTemplate[] landingZones = new LandingPadTemplate[0];
		public string shuttleLandingVfx_id = "";
		public string shuttleLaunchVfx_id = "";

		/// <summary>
		/// Cached asset for shuttleLaunchVfx_id, fetched again whenever _IsPropertyDirty says it no
		/// longer matches the id.
		/// </summary>
		private UnityAsset _shuttleLaunchVfx;

		[JsonIgnore]
		public UnityAsset shuttleLaunchVfx
		{
			get {
				if (_IsPropertyDirty(_shuttleLaunchVfx, shuttleLaunchVfx_id)) {
					_shuttleLaunchVfx = GetDb<GameConfig>().GetUnityAssetById(shuttleLaunchVfx_id);
				}
				return _shuttleLaunchVfx;
			}
		}

		private UnityAsset _shuttleLandingVfx;

		[JsonIgnore]
		public UnityAsset shuttleLandingVfx
		{
			get {
				if (_IsPropertyDirty(_shuttleLandingVfx, shuttleLandingVfx_id)) {
					_shuttleLandingVfx = GetDb<GameConfig>().GetUnityAssetById(shuttleLandingVfx_id);
				}
				return _shuttleLandingVfx;
			}
		}

		public CanvasLayoutConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			// The switch handles keys in whatever order they appear. A repeated key overwrites the
			// earlier value, so the last occurrence wins.
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: width
				case 2: {
					this.width = _input.ReadInt();
					break;
				}
				// field: height
				case 3: {
					this.height = _input.ReadInt();
					break;
				}
				// field: cutTopLeft
				case 4: {
					this.cutTopLeft = _input.ReadInt();
					break;
				}
				// field: cutTopRight
				case 5: {
					this.cutTopRight = _input.ReadInt();
					break;
				}
				// field: cutBottomLeft
				case 6: {
					this.cutBottomLeft = _input.ReadInt();
					break;
				}
				// field: cutBottomRight
				case 7: {
					this.cutBottomRight = _input.ReadInt();
					break;
				}
				// field: walkableTopLeft
				case 8: {
					this.walkableTopLeft = _input.ReadBool();
					break;
				}
				// field: walkableTop
				case 9: {
					this.walkableTop = _input.ReadBool();
					break;
				}
				// field: walkableTopRight
				case 10: {
					this.walkableTopRight = _input.ReadBool();
					break;
				}
				// field: walkableRight
				case 11: {
					this.walkableRight = _input.ReadBool();
					break;
				}
				// field: walkableBottomRight
				case 12: {
					this.walkableBottomRight = _input.ReadBool();
					break;
				}
				// field: walkableBottom
				case 13: {
					this.walkableBottom = _input.ReadBool();
					break;
				}
				// field: walkableBottomLeft
				case 14: {
					this.walkableBottomLeft = _input.ReadBool();
					break;
				}
				// field: walkableLeft
				case 15: {
					this.walkableLeft = _input.ReadBool();
					break;
				}
				// field: setBuildingPositions
				case 16: {
					// Both the position list and the landing-zone list replace the whole array on
					// each read of their key rather than appending.
					this.setBuildingPositions = (BuildingPosition[])_input.ReadObjects(typeof(BuildingPosition));
					break;
				}
				// field: landingZones
				case 17: {
					this.landingZones = (LandingPadTemplate[])_input.ReadObjects(typeof(LandingPadTemplate));
					break;
				}
				// field: shuttleLandingVfx_id
				case 18: {
					this.shuttleLandingVfx_id = _input.ReadString();
					break;
				}
				// field: shuttleLaunchVfx_id
				case 19: {
					this.shuttleLaunchVfx_id = _input.ReadString();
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
			if (this.width != 0) {
				_output.Write(2, this.width);
			}
			if (this.height != 0) {
				_output.Write(3, this.height);
			}
			if (this.cutTopLeft != 0) {
				_output.Write(4, this.cutTopLeft);
			}
			if (this.cutTopRight != 0) {
				_output.Write(5, this.cutTopRight);
			}
			if (this.cutBottomLeft != 0) {
				_output.Write(6, this.cutBottomLeft);
			}
			if (this.cutBottomRight != 0) {
				_output.Write(7, this.cutBottomRight);
			}
			if (this.walkableTopLeft) {
				_output.Write(8, this.walkableTopLeft);
			}
			if (this.walkableTop) {
				_output.Write(9, this.walkableTop);
			}
			if (this.walkableTopRight) {
				_output.Write(10, this.walkableTopRight);
			}
			if (this.walkableRight) {
				_output.Write(11, this.walkableRight);
			}
			if (this.walkableBottomRight) {
				_output.Write(12, this.walkableBottomRight);
			}
			if (this.walkableBottom) {
				_output.Write(13, this.walkableBottom);
			}
			if (this.walkableBottomLeft) {
				_output.Write(14, this.walkableBottomLeft);
			}
			if (this.walkableLeft) {
				_output.Write(15, this.walkableLeft);
			}
			// The two lists are always passed to the output, even with zero entries. The effect
			// ids after them are skipped when empty.
			_output.Write(16, this.setBuildingPositions);
			_output.Write(17, this.landingZones);
			// Key 18 is the landing effect and 19 the launch effect, the reverse of the order in
			// which the cached properties are declared. Only the numbers, not the declaration
			// order, must match ReadKey.
			if (!string.IsNullOrEmpty(this.shuttleLandingVfx_id)) {
				_output.Write(18, this.shuttleLandingVfx_id);
			}
			if (!string.IsNullOrEmpty(this.shuttleLaunchVfx_id)) {
				_output.Write(19, this.shuttleLaunchVfx_id);
			}
		}
	}
}
