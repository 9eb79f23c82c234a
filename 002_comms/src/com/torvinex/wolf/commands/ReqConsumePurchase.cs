/*
 * Reports a store purchase: the receipt as raw JSON text, the StoreType, and the local price as
 * two strings, amount and currency. All four fields are optional on the wire and are dropped when
 * empty or at their default.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqConsumePurchase : RakshaItem {

		// Members
		public string receiptJson = "";
		public StoreType storeType;
		public string localAmount = "";
		public string localCurrency = "";

		public ReqConsumePurchase()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: receiptJson
				case 1: {
					this.receiptJson = _input.ReadString();
					break;
				}
				// field: storeType
				case 2: {
					// The enum is cast from the raw int without a range check, so an unknown store
					// value still produces a StoreType holding that number.
					this.storeType = (StoreType)_input.ReadInt();
					break;
				}
				// field: localAmount
				case 3: {
					this.localAmount = _input.ReadString();
					break;
				}
				// field: localCurrency
				case 4: {
					this.localCurrency = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.receiptJson)) {
				_output.Write(1, this.receiptJson);
			}
			// The zero StoreType is never written; it reads back only because storeType starts at
			// its default.
			if (this.storeType != default(StoreType)) {
				_output.Write(2, (int)this.storeType);
			}
			if (!string.IsNullOrEmpty(this.localAmount)) {
				_output.Write(3, this.localAmount);
			}
			if (!string.IsNullOrEmpty(this.localCurrency)) {
				_output.Write(4, this.localCurrency);
			}
		}
	}
}
