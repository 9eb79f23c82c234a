/*
 * Sends a promo code to the server through RedeemPromoCode.Send and passes the outcome to the
 * caller's callback.
 */
using comms;
using com.torvinex.wolf.commands;
using System;

namespace PromoCode
{
    public class PromoCodes : IPromoCodes
    {
        public void Redeem(string promoCode, Action<RespRedeemPromoCode.RedeemPromoCodeResult> callback) {
            Logger.DebugCh(Ch.Attribution, "SendPromoCode: " + promoCode);
            RedeemPromoCode.Send(promoCode, result => {
                // A null or valueless result never reaches the callback, so in that case the
                // caller gets no answer. Non-Ok results are logged as errors after the callback
                // has run.
                if (result != null && result.HasValue)
                {
                    callback.Invoke(result.Value);
                    if (result.Value != RespRedeemPromoCode.RedeemPromoCodeResult.Ok)
                    {
                        Logger.ErrorCh(Ch.PromoCode, "Invalid PromoCode: " + promoCode);  
                        Logger.ErrorCh(Ch.PromoCode, "RedeemPromoCode result: " + result.Value);  
                    }
                }
            });
        }
    }
}
