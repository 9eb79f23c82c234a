/*
 * Holds a time-limited chest offer that refers to a shop chest by shopChest_id and adds a live
 * status, a time window, a sale cost, an optional image override and per-faction visual overrides.
 * ReadKey and Write move these fields through keys 1 to 8. The shopChest property turns the stored
 * id into a ShopChestItem from the GameConfig database on demand and caches it, so only the id is
 * serialized.
 */
using System;
using com.torvinex.wolf.config;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class TimeLimitedChest : RakshaItem {

		// Members
		public string id = "";
		public string shopChest_id = "";
		public LiveStatus liveStatus;
		public ulong startTime;
		public ulong endTime;
		public Resource saleCost;
		public LiveImage uiImageOverride;
		public FactionVisual[] factionVisualOverrides = new FactionVisual[0];

		/// <summary>
		/// Cache behind shopChest; only the getter fills it, and ReadKey and Write never read or
		/// write it.
		/// </summary>
		private ShopChestItem _shopChest;

		/// <summary>
		/// JsonIgnore keeps this derived property out of JsonFx serialization, so JSON carries only
		/// shopChest_id.
		/// </summary>
		[JsonIgnore]
		public ShopChestItem shopChest
		{
			get {
				// The getter asks _IsPropertyDirty whether the cached item still matches
				// shopChest_id and queries GameConfig only when it does not; otherwise it returns
				// the cached value.
				if (_IsPropertyDirty(_shopChest, shopChest_id)) {
					_shopChest = GetDb<GameConfig>().GetShopChestById(shopChest_id);
				}
				return _shopChest;
			}
		}

		public TimeLimitedChest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: shopChest_id
				case 2: {
					this.shopChest_id = _input.ReadString();
					break;
				}
				// field: liveStatus
				case 3: {
					this.liveStatus = (LiveStatus)_input.ReadInt();
					break;
				}
				// field: startTime
				case 4: {
					this.startTime = _input.ReadUlong();
					break;
				}
				// field: endTime
				case 5: {
					this.endTime = _input.ReadUlong();
					break;
				}
				// field: saleCost
				case 6: {
					this.saleCost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: uiImageOverride
				case 7: {
					this.uiImageOverride = (LiveImage)_input.ReadObject(typeof(LiveImage));
					break;
				}
				// field: factionVisualOverrides
				case 8: {
					this.factionVisualOverrides = (FactionVisual[])_input.ReadObjects(typeof(FactionVisual));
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
			if (!string.IsNullOrEmpty(this.shopChest_id)) {
				_output.Write(2, this.shopChest_id);
			}
			if (this.liveStatus != default(LiveStatus)) {
				_output.Write(3, (int)this.liveStatus);
			}
			if (this.startTime != 0) {
				_output.Write(4, this.startTime);
			}
			if (this.endTime != 0) {
				_output.Write(5, this.endTime);
			}
			if (this.saleCost != null) {
				_output.Write(6, this.saleCost);
			}
			if (this.uiImageOverride != null) {
				_output.Write(7, this.uiImageOverride);
			}
			if (this.factionVisualOverrides != null && this.factionVisualOverrides.Length > 0) {
				_output.Write(8, this.factionVisualOverrides);
			}
		}
	}
}
