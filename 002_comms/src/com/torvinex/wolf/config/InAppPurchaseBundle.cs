/*
 * Describes a purchasable bundle: display texts, a store SKU reference, the items it grants and an
 * optional requirement, with art and prefab references held as string ids. ReadKey fills fields
 * one numbered key at a time as a ProtoInput is parsed, and Write emits the same numbers, so the
 * two must stay in step. The sku, uiImage, buttonPortrait and shopPrefab properties look their ids
 * up in the GameConfig database on demand. Each caches the result in a private field and reuses it
 * until _IsPropertyDirty reports it stale for the current id. JsonIgnore keeps these resolved
 * objects out of JSON output.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class InAppPurchaseBundle : RakshaItem {

		// Members
		public string id = "";
		public string bundleName = "";
		public string description = "";
		public string sku_id = "";
		/// <summary>
		/// Starts as an empty array, not null, so callers can iterate a bundle whose data never
		/// carried key 5.
		/// </summary>
		public InAppPurchaseBundleItem[] items = new InAppPurchaseBundleItem[0];
		/// <summary>
		/// Null when key 6 was absent; Write then omits it.
		/// </summary>
		public RequirementTemplate requirement;
		public string uiImage_id = "";
		public string buttonPortrait_id = "";
		public string shopPrefab_id = "";
		public string calloutText = "";
		public string dividerText = "";
		public string tipText = "";

		private InAppPurchaseSku _sku;

		[JsonIgnore]
		public InAppPurchaseSku sku
		{
			get {
				if (_IsPropertyDirty(_sku, sku_id)) {
					_sku = GetDb<GameConfig>().GetInAppPurchaseSkuById(sku_id);
				}
				return _sku;
			}
		}

		private ScalingSprite _uiImage;

		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get {
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
				return _uiImage;
			}
		}

		private ScalingSprite _buttonPortrait;

		[JsonIgnore]
		public ScalingSprite buttonPortrait
		{
			get {
				if (_IsPropertyDirty(_buttonPortrait, buttonPortrait_id)) {
					_buttonPortrait = GetDb<GameConfig>().GetScalingSpriteById(buttonPortrait_id);
				}
				return _buttonPortrait;
			}
		}

		private UnityAsset _shopPrefab;

		[JsonIgnore]
		public UnityAsset shopPrefab
		{
			get {
				if (_IsPropertyDirty(_shopPrefab, shopPrefab_id)) {
					_shopPrefab = GetDb<GameConfig>().GetUnityAssetById(shopPrefab_id);
				}
				return _shopPrefab;
			}
		}

		public InAppPurchaseBundle()
		{
		}

		/// <summary>
		/// Called once per key found in the input; keys may come in any order, and a scalar key
		/// seen twice keeps the last value.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: bundleName
				case 2: {
					this.bundleName = _input.ReadString();
					break;
				}
				// field: description
				case 3: {
					this.description = _input.ReadString();
					break;
				}
				// field: sku_id
				case 4: {
					this.sku_id = _input.ReadString();
					break;
				}
				// field: items
				case 5: {
					// Assigns a new array each time, replacing whatever the field held.
					this.items = (InAppPurchaseBundleItem[])_input.ReadObjects(typeof(InAppPurchaseBundleItem));
					break;
				}
				// field: requirement
				case 6: {
					this.requirement = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				// field: uiImage_id
				case 7: {
					this.uiImage_id = _input.ReadString();
					break;
				}
				// field: buttonPortrait_id
				case 8: {
					this.buttonPortrait_id = _input.ReadString();
					break;
				}
				// field: shopPrefab_id
				case 9: {
					this.shopPrefab_id = _input.ReadString();
					break;
				}
				// field: calloutText
				case 10: {
					this.calloutText = _input.ReadString();
					break;
				}
				// field: dividerText
				case 11: {
					this.dividerText = _input.ReadString();
					break;
				}
				// field: tipText
				case 12: {
					this.tipText = _input.ReadString();
					break;
				}
				// Unknown keys are consumed and dropped so that data carrying newer fields still
				// loads; such fields are lost if this object is written back.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Empty strings and a null requirement are left out, so reading the output back leaves
		/// those fields at their initial values; items is always passed to the writer, even when
		/// empty.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.bundleName)) {
				_output.Write(2, this.bundleName);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(3, this.description);
			}
			if (!string.IsNullOrEmpty(this.sku_id)) {
				_output.Write(4, this.sku_id);
			}
			_output.Write(5, this.items);
			if (this.requirement != null) {
				_output.Write(6, this.requirement);
			}
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(7, this.uiImage_id);
			}
			if (!string.IsNullOrEmpty(this.buttonPortrait_id)) {
				_output.Write(8, this.buttonPortrait_id);
			}
			if (!string.IsNullOrEmpty(this.shopPrefab_id)) {
				_output.Write(9, this.shopPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.calloutText)) {
				_output.Write(10, this.calloutText);
			}
			if (!string.IsNullOrEmpty(this.dividerText)) {
				_output.Write(11, this.dividerText);
			}
			if (!string.IsNullOrEmpty(this.tipText)) {
				_output.Write(12, this.tipText);
			}
		}
	}
}
