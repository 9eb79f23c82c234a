/*
 * Describes a feedback effect by a visual asset id, a pool id and an embedded FeedbackLayer. The
 * two ids resolve lazily through GameConfig.GetUnityAssetById and GetPoolById, and each result is
 * cached in its own field.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class FeedbackItem : RakshaItem {

		// Members
		public string vfx_id = "";
		public string vfxPool_id = "";
		public FeedbackLayer feedbackLayer;

		private UnityAsset _vfx;

		[JsonIgnore]
		public UnityAsset vfx
		{
			get {
				if (_IsPropertyDirty(_vfx, vfx_id)) {
					_vfx = GetDb<GameConfig>().GetUnityAssetById(vfx_id);
				}
				return _vfx;
			}
		}

		/// <summary>
		/// vfx and vfxPool are independent lookups. Either one can be null when its id is not
		/// found, so each has to be checked on its own.
		/// </summary>
		private AssetPoolConfig _vfxPool;

		[JsonIgnore]
		public AssetPoolConfig vfxPool
		{
			get {
				if (_IsPropertyDirty(_vfxPool, vfxPool_id)) {
					_vfxPool = GetDb<GameConfig>().GetPoolById(vfxPool_id);
				}
				return _vfxPool;
			}
		}

		public FeedbackItem()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: vfx_id
				case 1: {
					this.vfx_id = _input.ReadString();
					break;
				}
				// field: vfxPool_id
				case 2: {
					this.vfxPool_id = _input.ReadString();
					break;
				}
				// field: feedbackLayer
				case 3: {
					// FeedbackLayer is read as a nested object of the named type and cast back.
					// Until key 3 arrives it stays null, and Write skips it while it is null.
					this.feedbackLayer = (FeedbackLayer)_input.ReadObject(typeof(FeedbackLayer));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Keys are written in the order 1, 2, 3, matching the cases in ReadKey.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.vfx_id)) {
				_output.Write(1, this.vfx_id);
			}
			if (!string.IsNullOrEmpty(this.vfxPool_id)) {
				_output.Write(2, this.vfxPool_id);
			}
			if (this.feedbackLayer != null) {
				_output.Write(3, this.feedbackLayer);
			}
		}
	}
}
