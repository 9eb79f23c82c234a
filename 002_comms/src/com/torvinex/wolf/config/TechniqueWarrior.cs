/*
 * A TechniqueTemplate variant with a speed VFX asset reference, a hide flag and a speed threshold,
 * at keys 15 to 17. The asset id is resolved lazily to a UnityAsset. Other keys go to
 * TechniqueTemplate.ReadKey, and Write emits base fields first.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TechniqueWarrior : TechniqueTemplate {

		// Members
		public string speedVfx_id = "";
		public bool hideWhenAboveSpeedThreshold;
		public float vfxSpeedThreshold;

		private UnityAsset _speedVfx;

		/// <summary>
		/// Looks up speedVfx_id with GetUnityAssetById and reuses the cached asset until
		/// _IsPropertyDirty reports it out of step with the id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset speedVfx
		{
			get {
				if (_IsPropertyDirty(_speedVfx, speedVfx_id)) {
					_speedVfx = GetDb<GameConfig>().GetUnityAssetById(speedVfx_id);
				}
				return _speedVfx;
			}
		}

		public TechniqueWarrior()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: speedVfx_id
				case 15: {
					this.speedVfx_id = _input.ReadString();
					break;
				}
				// field: hideWhenAboveSpeedThreshold
				case 16: {
					this.hideWhenAboveSpeedThreshold = _input.ReadBool();
					break;
				}
				// field: vfxSpeedThreshold
				case 17: {
					this.vfxSpeedThreshold = _input.ReadFloat();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		/// <summary>
		/// The hide flag is written only when true, and the threshold only when it is non-zero.
		/// Both read back as false and 0 when absent.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.speedVfx_id)) {
				_output.Write(15, this.speedVfx_id);
			}
			if (this.hideWhenAboveSpeedThreshold) {
				_output.Write(16, this.hideWhenAboveSpeedThreshold);
			}
			if (this.vfxSpeedThreshold != 0) {
				_output.Write(17, this.vfxSpeedThreshold);
			}
		}
	}
}
