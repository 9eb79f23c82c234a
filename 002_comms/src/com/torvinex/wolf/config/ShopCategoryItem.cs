/*
 * Holds one shop category entry as config data, read from and written to a raksha proto stream by
 * field numbers 1 to 11. ReadKey is called once per key found in the input and overwrites the
 * matching field. Write emits only the fields that differ from their initial values. Four
 * JsonIgnore properties turn the building, chest, bundle and timeline ids into objects looked up
 * in the GameConfig database on first use, and keep the result cached until the id no longer
 * matches. The time-limited ids have no such property and stay plain strings.
 */
using System;
using raksha;
using JsonFx.Json;
using com.torvinex.wolf.liveconfig;

namespace com.torvinex.wolf.config
{
	public class ShopCategoryItem : RakshaItem {

		// Members
		public string itemId = "";
		/// <summary>
		/// The *_id strings are the stored form of each reference. The property of the same name
		/// resolves the id, so changing a reference means changing its id string.
		/// </summary>
		public string building_id = "";
		public string chest_id = "";
		public string inAppPurchaseBundle_id = "";
		public string inAppPurchaseTimeline_id = "";
		public ResourceBundle resourceBundle;
		/// <summary>
		/// These two ids are only carried through keys 7 and 8. This class never looks them up.
		/// </summary>
		public string timeLimitedBundleId = "";
		public string timeLimitedChestId = "";
		/// <summary>
		/// Drives IsScheduled. A value of 0 counts as not scheduled, and Write also leaves it out
		/// of the stream.
		/// </summary>
		public uint scheduledCoolDownInHours;
		public bool scaleToFit;
		public bool debug;

		private BuildingTemplate _building;

		/// <summary>
		/// JsonIgnore keeps the resolved object out of JSON output, so only building_id is
		/// serialized. The getter refetches from GetDb&lt;GameConfig&gt;() whenever
		/// _IsPropertyDirty reports the cache out of step with building_id; otherwise it returns
		/// the cached object.
		/// </summary>
		[JsonIgnore]
		public BuildingTemplate building
		{
			get {
				if (_IsPropertyDirty(_building, building_id)) {
					_building = GetDb<GameConfig>().GetBuildingById(building_id);
				}
				return _building;
			}
		}

		private ShopChestItem _chest;

		[JsonIgnore]
		public ShopChestItem chest
		{
			get {
				if (_IsPropertyDirty(_chest, chest_id)) {
					_chest = GetDb<GameConfig>().GetShopChestById(chest_id);
				}
				return _chest;
			}
		}

		private InAppPurchaseBundle _inAppPurchaseBundle;

		[JsonIgnore]
		public InAppPurchaseBundle inAppPurchaseBundle
		{
			get {
				if (_IsPropertyDirty(_inAppPurchaseBundle, inAppPurchaseBundle_id)) {
					_inAppPurchaseBundle = GetDb<GameConfig>().GetInAppPurchaseBundleById(inAppPurchaseBundle_id);
				}
				return _inAppPurchaseBundle;
			}
		}

		private InAppPurchaseTimeline _inAppPurchaseTimeline;

		[JsonIgnore]
		public InAppPurchaseTimeline inAppPurchaseTimeline
		{
			get {
				if (_IsPropertyDirty(_inAppPurchaseTimeline, inAppPurchaseTimeline_id)) {
					_inAppPurchaseTimeline = GetDb<GameConfig>().GetInAppPurchaseBundleTimelineById(inAppPurchaseTimeline_id);
				}
				return _inAppPurchaseTimeline;
			}
		}

		public ShopCategoryItem()
		{
		}

		/// <summary>
		/// Because the field is a uint, "&gt; 0" is the same as "non-zero": 24 gives true and 0
		/// gives false.
		/// </summary>
		public bool IsScheduled()
		{
			return scheduledCoolDownInHours > 0;
		}

		/// <summary>
		/// Each case overwrites one field. A key not listed here is consumed with Skip, so input
		/// carrying extra keys still parses and the following keys stay aligned.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: itemId
				case 1: {
					this.itemId = _input.ReadString();
					break;
				}
				// field: building_id
				case 2: {
					this.building_id = _input.ReadString();
					break;
				}
				// field: chest_id
				case 3: {
					this.chest_id = _input.ReadString();
					break;
				}
				// field: inAppPurchaseBundle_id
				case 4: {
					this.inAppPurchaseBundle_id = _input.ReadString();
					break;
				}
				// field: inAppPurchaseTimeline_id
				case 5: {
					this.inAppPurchaseTimeline_id = _input.ReadString();
					break;
				}
				// field: resourceBundle
				case 6: {
					// ReadObject returns an object built for the given type, which is then cast
					// back to ResourceBundle.
					this.resourceBundle = (ResourceBundle)_input.ReadObject(typeof(ResourceBundle));
					break;
				}
				// field: timeLimitedBundleId
				case 7: {
					this.timeLimitedBundleId = _input.ReadString();
					break;
				}
				// field: timeLimitedChestId
				case 8: {
					this.timeLimitedChestId = _input.ReadString();
					break;
				}
				// field: scheduledCoolDownInHours
				case 9: {
					this.scheduledCoolDownInHours = _input.ReadUint();
					break;
				}
				// field: scaleToFit
				case 10: {
					this.scaleToFit = _input.ReadBool();
					break;
				}
				// field: debug
				case 11: {
					this.debug = _input.ReadBool();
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
		/// Each field is written only when it is non-empty, non-zero, true or non-null. Reading
		/// back into a new instance leaves an omitted field at its initializer. A null id therefore
		/// comes back as "", and a zero cooldown comes back as 0.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.itemId)) {
				_output.Write(1, this.itemId);
			}
			if (!string.IsNullOrEmpty(this.building_id)) {
				_output.Write(2, this.building_id);
			}
			if (!string.IsNullOrEmpty(this.chest_id)) {
				_output.Write(3, this.chest_id);
			}
			if (!string.IsNullOrEmpty(this.inAppPurchaseBundle_id)) {
				_output.Write(4, this.inAppPurchaseBundle_id);
			}
			if (!string.IsNullOrEmpty(this.inAppPurchaseTimeline_id)) {
				_output.Write(5, this.inAppPurchaseTimeline_id);
			}
			if (this.resourceBundle != null) {
				_output.Write(6, this.resourceBundle);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedBundleId)) {
				_output.Write(7, this.timeLimitedBundleId);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedChestId)) {
				_output.Write(8, this.timeLimitedChestId);
			}
			if (this.scheduledCoolDownInHours != 0) {
				_output.Write(9, this.scheduledCoolDownInHours);
			}
			if (this.scaleToFit) {
				_output.Write(10, this.scaleToFit);
			}
			if (this.debug) {
				_output.Write(11, this.debug);
			}
		}
	}
}
