/*
 * Holds a purchase result enum, retry and showError flags, and an array of ConsumePurchaseResult
 * entries under keys 1 to 4. Reading sets only the keys that are present. Writing drops the
 * default enum value, false flags and empty arrays.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespConsumePurchase : RakshaItem {

		// Members
		public PurchaseResult result;
		public bool retry;
		public bool showError;
		public ConsumePurchaseResult[] consumedPurchases = new ConsumePurchaseResult[0];

		public RespConsumePurchase()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: result
				case 1: {
					this.result = (PurchaseResult)_input.ReadInt();
					break;
				}
				// field: retry
				case 2: {
					// A missing key leaves retry false, which matches what the sender means by
					// writing nothing for a false flag.
					this.retry = _input.ReadBool();
					break;
				}
				// field: showError
				case 3: {
					this.showError = _input.ReadBool();
					break;
				}
				// field: consumedPurchases
				case 4: {
					this.consumedPurchases = (ConsumePurchaseResult[])_input.ReadObjects(typeof(ConsumePurchaseResult));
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
			if (this.result != default(PurchaseResult)) {
				_output.Write(1, (int)this.result);
			}
			if (this.retry) {
				_output.Write(2, this.retry);
			}
			if (this.showError) {
				_output.Write(3, this.showError);
			}
			// A null array and an empty one both write nothing.
			if (this.consumedPurchases != null && this.consumedPurchases.Length > 0) {
				_output.Write(4, this.consumedPurchases);
			}
		}
	}
}
