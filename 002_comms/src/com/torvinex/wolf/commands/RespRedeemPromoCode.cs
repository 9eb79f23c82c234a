/*
 * Reports a promo code redemption as one enum under key 1.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespRedeemPromoCode : RakshaItem {

		// Members
		public RedeemPromoCodeResult result;

		public enum RedeemPromoCodeResult
		{
			/// <summary>
			/// RESULT_SUCCESS and Ok share the value 1. The value 0 has no name but is the field's
			/// default.
			/// </summary>
			RESULT_SUCCESS = 1,
			Ok = RESULT_SUCCESS
		}

		public RespRedeemPromoCode()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: result
				case 1: {
					this.result = (RedeemPromoCodeResult)_input.ReadInt();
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
			// Success is 1, not 0, so a successful result is written as key 1 with value 1. Only 0
			// is omitted.
			if (this.result != default(RedeemPromoCodeResult)) {
				_output.Write(1, (int)this.result);
			}
		}
	}
}
