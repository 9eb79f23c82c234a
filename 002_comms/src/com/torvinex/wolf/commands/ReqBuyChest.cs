/*
 * Describes a chest purchase through up to three string identifiers and an optional Resource cost.
 * Every field is optional on the wire, and the caller decides which identifiers are filled.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqBuyChest : RakshaItem {

		// Members
		public string shopChestId = "";
		public string shopItemId = "";
		public string timeLimitedChestId = "";
		public Resource cost;

		public ReqBuyChest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: shopChestId
				case 1: {
					this.shopChestId = _input.ReadString();
					break;
				}
				// field: shopItemId
				case 2: {
					this.shopItemId = _input.ReadString();
					break;
				}
				// field: timeLimitedChestId
				case 3: {
					this.timeLimitedChestId = _input.ReadString();
					break;
				}
				// field: cost
				case 4: {
					// The cost is decoded as a nested Resource. When key 4 never arrives, cost
					// stays null rather than becoming an empty Resource.
					this.cost = (Resource)_input.ReadObject(typeof(Resource));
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
			if (!string.IsNullOrEmpty(this.shopChestId)) {
				_output.Write(1, this.shopChestId);
			}
			if (!string.IsNullOrEmpty(this.shopItemId)) {
				_output.Write(2, this.shopItemId);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedChestId)) {
				_output.Write(3, this.timeLimitedChestId);
			}
			// A null cost is left out entirely, which matches the null default the reader keeps.
			if (this.cost != null) {
				_output.Write(4, this.cost);
			}
		}
	}
}
