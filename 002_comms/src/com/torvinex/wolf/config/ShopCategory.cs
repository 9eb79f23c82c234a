/*
 * Describes a shop category: id, name, a UI image id resolved lazily to a ScalingSprite, loose
 * items and groups of items. ForEachItemMeetingCondition walks both item sources with one
 * predicate and action; Read and Write map the five fields to keys 1 to 5.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ShopCategory : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string uiImage_id = "";
		public ShopCategoryItem[] items = new ShopCategoryItem[0];
		public ShopCategoryGroupItem[] groupItems = new ShopCategoryGroupItem[0];

		private ScalingSprite _uiImage;

		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get {
				// The lookup reruns only when _IsPropertyDirty reports the cache against
				// uiImage_id.
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
				return _uiImage;
			}
		}

		public ShopCategory()
		{
		}

		/// <summary>
		/// Visits items first in array order, then every group's items in group order, calling
		/// action on each item for which condition is true; an item present in both places is acted
		/// on twice.
		/// </summary>
		public void ForEachItemMeetingCondition(Func<ShopCategoryItem, bool> condition, Action<ShopCategoryItem> action)
		{
			foreach (var item in items) {
				if (condition(item)) {
					action(item);
				}
			}
			foreach (var groupItem in groupItems) {
				foreach (var item in groupItem.items) {
					if (condition(item)) {
						action(item);
					}
				}
			}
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
				// field: uiImage_id
				case 3: {
					this.uiImage_id = _input.ReadString();
					break;
				}
				// field: items
				case 4: {
					this.items = (ShopCategoryItem[])_input.ReadObjects(typeof(ShopCategoryItem));
					break;
				}
				// field: groupItems
				case 5: {
					this.groupItems = (ShopCategoryGroupItem[])_input.ReadObjects(typeof(ShopCategoryGroupItem));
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
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(3, this.uiImage_id);
			}
			// Both arrays are written every time, even when empty.
			_output.Write(4, this.items);
			_output.Write(5, this.groupItems);
		}
	}
}
