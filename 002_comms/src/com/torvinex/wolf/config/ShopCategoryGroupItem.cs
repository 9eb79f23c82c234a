/*
 * Groups shop items with per-faction details, both read as object arrays under keys 1 and 2 and
 * always written, even when empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ShopCategoryGroupItem : RakshaItem {

		// Members
		public ShopCategoryItem[] items = new ShopCategoryItem[0];
		/// <summary>
		/// factionDetails holds ShopCategoryGroupFactionItem entries; nothing here ties them to
		/// items by index.
		/// </summary>
		public ShopCategoryGroupFactionItem[] factionDetails = new ShopCategoryGroupFactionItem[0];

		public ShopCategoryGroupItem()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: items
				case 1: {
					// ShopCategory.ForEachItemMeetingCondition walks this items array for each
					// group.
					this.items = (ShopCategoryItem[])_input.ReadObjects(typeof(ShopCategoryItem));
					break;
				}
				// field: factionDetails
				case 2: {
					this.factionDetails = (ShopCategoryGroupFactionItem[])_input.ReadObjects(typeof(ShopCategoryGroupFactionItem));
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
			_output.Write(1, this.items);
			_output.Write(2, this.factionDetails);
		}
	}
}
