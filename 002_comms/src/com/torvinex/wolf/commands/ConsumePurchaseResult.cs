/*
 * Reports the outcome of consuming a purchase under keys 1 to 5: a PurchaseResult plus the sku,
 * bundle, time-limited bundle and transaction identifiers it concerns.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ConsumePurchaseResult : RakshaItem {

		// Members
		public PurchaseResult result;
		public string sku = "";
		public string bundleId = "";
		public string timeLimitedBundleId = "";
		public string transactionId = "";

		public ConsumePurchaseResult()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: result
				case 1: {
					// A number outside 0 to 3 is still stored, as an unnamed PurchaseResult value.
					this.result = (PurchaseResult)_input.ReadInt();
					break;
				}
				// field: sku
				case 2: {
					this.sku = _input.ReadString();
					break;
				}
				// field: bundleId
				case 3: {
					this.bundleId = _input.ReadString();
					break;
				}
				// field: timeLimitedBundleId
				case 4: {
					this.timeLimitedBundleId = _input.ReadString();
					break;
				}
				// field: transactionId
				case 5: {
					this.transactionId = _input.ReadString();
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
			// VALIDATION_FAILED is 0, so that outcome writes no key 1 and the reader's default
			// yields VALIDATION_FAILED again. OK writes 1,
			// INVALID_PURCHASE_RECEIPT_REQUIRED_TO_BE_NEWER writes 2 and message_send_error writes
			// 3.
			if (this.result != default(PurchaseResult)) {
				_output.Write(1, (int)this.result);
			}
			if (!string.IsNullOrEmpty(this.sku)) {
				_output.Write(2, this.sku);
			}
			if (!string.IsNullOrEmpty(this.bundleId)) {
				_output.Write(3, this.bundleId);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedBundleId)) {
				_output.Write(4, this.timeLimitedBundleId);
			}
			if (!string.IsNullOrEmpty(this.transactionId)) {
				_output.Write(5, this.transactionId);
			}
		}
	}
}
