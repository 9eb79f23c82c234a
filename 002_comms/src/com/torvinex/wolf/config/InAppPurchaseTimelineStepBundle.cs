/*
 * A timeline step that offers a bundle and names a dialog asset shown while it is in progress,
 * both as string ids under keys 6 and 7. Keys it does not handle go to
 * InAppPurchaseTimelineStep.ReadKey, and Write calls the base first, so one stream carries the
 * inherited keys 2 to 5 and these two. The bundle and inProgressDialog properties resolve the ids
 * through GameConfig. They cache the result until _IsPropertyDirty reports it stale.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class InAppPurchaseTimelineStepBundle : InAppPurchaseTimelineStep {

		// Members
		public string bundle_id = "";
		public string inProgressDialog_id = "";

		private InAppPurchaseBundle _bundle;

		[JsonIgnore]
		public InAppPurchaseBundle bundle
		{
			get {
				if (_IsPropertyDirty(_bundle, bundle_id)) {
					_bundle = GetDb<GameConfig>().GetInAppPurchaseBundleById(bundle_id);
				}
				return _bundle;
			}
		}

		private UnityAsset _inProgressDialog;

		[JsonIgnore]
		public UnityAsset inProgressDialog
		{
			get {
				if (_IsPropertyDirty(_inProgressDialog, inProgressDialog_id)) {
					_inProgressDialog = GetDb<GameConfig>().GetUnityAssetById(inProgressDialog_id);
				}
				return _inProgressDialog;
			}
		}

		public InAppPurchaseTimelineStepBundle()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: bundle_id
				case 6: {
					this.bundle_id = _input.ReadString();
					break;
				}
				// field: inProgressDialog_id
				case 7: {
					this.inProgressDialog_id = _input.ReadString();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.bundle_id)) {
				_output.Write(6, this.bundle_id);
			}
			if (!string.IsNullOrEmpty(this.inProgressDialog_id)) {
				_output.Write(7, this.inProgressDialog_id);
			}
		}
	}
}
