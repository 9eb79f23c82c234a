/*
 * Redeems a promo code found under the "promoCode" key of deep link parameters, using the
 * IPromoCodes set in Init, and shows a "Code not valid" dialog when the result is not Ok. Init
 * must be called before RedeemPromoCode.
 */
using System.Text.RegularExpressions;
 using System.Linq;
 using System.Collections.Generic;
using com.torvinex.wolf.commands;

namespace PromoCode
{
    public class DeepLinking
    {
        private const string KEY = "promoCode";
        private IPromoCodes promoCode;

        public void Init(IPromoCodes promoCode)
        {
            this.promoCode = promoCode;
        }

        /// <summary>
        /// Group 1 is the key and group 3 the value. For example, "?promoCode=AB12&amp;x" gives
        /// promoCode mapped to "AB12" and x mapped to "", because an unmatched optional group has
        /// an empty value. A repeated key makes ToDictionary throw.
        /// </summary>
        private Dictionary<string,string> ParseQueryString(string query) {
            return Regex.Matches(query, @"([^?=&]+)(=([^&]*))?")
                .Cast<Match>()
                .ToDictionary(x => x.Groups[1].Value, x => x.Groups[3].Value);
        }

        public void RedeemPromoCode(Dictionary<string, string> param)
        {
            if (param.ContainsKey(KEY))
            {
                var code = param[KEY];
                Logger.DebugCh(Ch.PromoCode, "code is " + code);

                promoCode.Redeem(code, 
                    result => {
                        if (result == RespRedeemPromoCode.RedeemPromoCodeResult.Ok)
                        {
                            Logger.DebugCh(Ch.PromoCode, "RespRedeemPromoCode.RedeemPromoCodeResult.Ok");
                        }
                        else
                        {
                            var title = Lang.Tran("promo-code-fail-title", "Code not valid");
                            BasicDialog.Show (title);
                            Logger.DebugCh(Ch.PromoCode, "RespRedeemPromoCode.RedeemPromoCodeResult.Error " + result);
                        }
                    });
            }
        }
    }
}
