/*
 * Client context for the shop that records the current shop category as an id under key 2, passing
 * other keys to ClientContext. The inShopCategory property resolves that id through GameConfig and
 * caches it until _IsPropertyDirty reports it stale.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class InShopContext : ClientContext {

		// Members
		public string inShopCategory_id = "";

		private ShopCategory _inShopCategory;

		[JsonIgnore]
		public ShopCategory inShopCategory
		{
			get {
				if (_IsPropertyDirty(_inShopCategory, inShopCategory_id)) {
					_inShopCategory = GetDb<GameConfig>().GetShopCategoryById(inShopCategory_id);
				}
				return _inShopCategory;
			}
		}

		public InShopContext()
		{
		}

		/// <summary>
		/// Passes root on to the ClientContext constructor.
		/// </summary>
		public InShopContext(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: inShopCategory_id
				case 2: {
					this.inShopCategory_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.inShopCategory_id)) {
				_output.Write(2, this.inShopCategory_id);
			}
		}
	}
}
