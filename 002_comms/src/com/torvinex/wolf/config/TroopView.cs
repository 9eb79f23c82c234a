/*
 * Holds how a troop is shown: its scale, health bar size and offset, the delay before a dead troop
 * is removed along with its overlay, a deploy effect and a walk sound name. Keys 1–7 are read and
 * written, with zero floats and empty strings left out. The overlay and deploy effect ids are
 * looked up as UnityAsset objects from GameConfig when used.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TroopView : RakshaItem {

		// Members
		public float scaleFactor;
		public float healthBarSize;
		public float healthBarOffset;
		public float deathRemovalDelay;
		public string deathRemovalOverlay_id = "";
		public string deployVFX_id = "";
		/// <summary>
		/// walkSFX stays a plain string with no lookup property, unlike the two asset ids above.
		/// </summary>
		public string walkSFX = "";

		private UnityAsset _deathRemovalOverlay;

		[JsonIgnore]
		public UnityAsset deathRemovalOverlay
		{
			get {
				// The asset lookup runs only when _IsPropertyDirty returns true for the cache and
				// the id. Otherwise the cached asset is returned; deployVFX below works the same
				// way.
				if (_IsPropertyDirty(_deathRemovalOverlay, deathRemovalOverlay_id)) {
					_deathRemovalOverlay = GetDb<GameConfig>().GetUnityAssetById(deathRemovalOverlay_id);
				}
				return _deathRemovalOverlay;
			}
		}

		private UnityAsset _deployVFX;

		[JsonIgnore]
		public UnityAsset deployVFX
		{
			get {
				if (_IsPropertyDirty(_deployVFX, deployVFX_id)) {
					_deployVFX = GetDb<GameConfig>().GetUnityAssetById(deployVFX_id);
				}
				return _deployVFX;
			}
		}

		public TroopView()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: scaleFactor
				case 1: {
					this.scaleFactor = _input.ReadFloat();
					break;
				}
				// field: healthBarSize
				case 2: {
					this.healthBarSize = _input.ReadFloat();
					break;
				}
				// field: healthBarOffset
				case 3: {
					this.healthBarOffset = _input.ReadFloat();
					break;
				}
				// field: deathRemovalDelay
				case 4: {
					this.deathRemovalDelay = _input.ReadFloat();
					break;
				}
				// field: deathRemovalOverlay_id
				case 5: {
					this.deathRemovalOverlay_id = _input.ReadString();
					break;
				}
				// field: deployVFX_id
				case 6: {
					this.deployVFX_id = _input.ReadString();
					break;
				}
				// field: walkSFX
				case 7: {
					this.walkSFX = _input.ReadString();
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
			// A scaleFactor of 0 is not written and reads back as 0, not as any other scale.
			if (this.scaleFactor != 0) {
				_output.Write(1, this.scaleFactor);
			}
			if (this.healthBarSize != 0) {
				_output.Write(2, this.healthBarSize);
			}
			if (this.healthBarOffset != 0) {
				_output.Write(3, this.healthBarOffset);
			}
			if (this.deathRemovalDelay != 0) {
				_output.Write(4, this.deathRemovalDelay);
			}
			if (!string.IsNullOrEmpty(this.deathRemovalOverlay_id)) {
				_output.Write(5, this.deathRemovalOverlay_id);
			}
			if (!string.IsNullOrEmpty(this.deployVFX_id)) {
				_output.Write(6, this.deployVFX_id);
			}
			if (!string.IsNullOrEmpty(this.walkSFX)) {
				_output.Write(7, this.walkSFX);
			}
		}
	}
}
