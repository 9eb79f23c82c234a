using System;
using com.torvinex.wolf.commands;


namespace PromoCode
{
	///<summary>
	/// Redeems promo codes
	///</summary>
	public interface IPromoCodes
	{
		///<summary>
		/// Redeem a promo code, the callback receives the result
		///</summary>
		void Redeem(string promoCode, Action<RespRedeemPromoCode.RedeemPromoCodeResult> callback);
	}
}
