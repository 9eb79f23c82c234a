/*
 * Finalises an in-app purchase with the server. CreateAndExecute turns store product data into a
 * Purchase, shows a quick-load transition and runs the command as an RPC coroutine. Execute sends
 * the serialized receipt with the local price and currency, then tells WolfIAP the consumed sku.
 * HandleResponse releases the transition, runs the base handler, applies two test feature flags
 * and passes the consume result to WolfIAP.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using OnePF;

namespace comms
{
    internal class ConsumePurchaseCommand : WolfServiceCommand
    {
        Purchase purchase;
        Transition.Lock transitionLock;
        string amount;
        string currency;
        internal override bool isRPC { get { return true; } }  //always in RPC mode, this is for recover from game crash casused by iap while no blocking

        public static void CreateAndExecute( Yodo1U3dProductData yodo1U3dProductData )
        {
            // With null product data, price and currency stay empty and the purchase is null.
            string price = string.Empty;
            string currency = string.Empty;
            if (yodo1U3dProductData != null) {
                currency = yodo1U3dProductData.Currency;
                // Appending an empty string turns the price into a string.
                price = yodo1U3dProductData.Price + string.Empty;
            }
            ConsumePurchaseCommand command = new ConsumePurchaseCommand();
            command.purchase = Yodo1ConvertPurchase(yodo1U3dProductData);
            command.transitionLock = Transition.Show( TransitionType.QuickLoad );
            command.amount = price;
            command.currency = currency;

            WolfServiceResult result = new WolfServiceResult();
            Session.Instance.StartCoroutine( command.Execute( result ) );
        }

        /// <summary>
        /// Finds the SKU config whose resolved googlePlaySku equals the store sku, or null when
        /// none matches.
        /// </summary>
        static InAppPurchaseSku GetSkuConfigFromStoreSku( string sku )
        {
            return ArrayUtils.Find<InAppPurchaseSku>(
                Config.Shared.inAppPurchaseSkus, ( InAppPurchaseSku skuConfig ) =>
                {
                    string resultSKU = skuConfig.id;
                    resultSKU = ConfigUtils.Resolve(skuConfig.googlePlaySku, null);
                    return resultSKU == sku;
                } );
        }

        protected override void Execute( WolfServiceReq req )
        {
            req.consumePurchase = new ReqConsumePurchase
            {
                receiptJson = JsonFx.Json.JsonWriter.Serialize(purchase),
                storeType = WolfIAP.GetStoreType(),
                localAmount = string.Empty + amount,
                localCurrency = currency
            };
            string sku = purchase.Sku;
            InAppPurchaseSku skuConfig = GetSkuConfigFromStoreSku( sku );
            // When no config matches, WolfIAP gets the raw store sku instead of a config id.
            if ( skuConfig != null )
            {
                sku = skuConfig.id;
            }
            WolfIAP.OnConsume( sku );
        }

        internal override void HandleResponse( WolfServiceResp resp )
        {
            // The transition is released before the base handler and the flags, so the simulated
            // exception below does not leave it on screen.
            transitionLock.Release();
            base.HandleResponse( resp );

            if ( GameFeatures.Instance.IAP_ErrorAfterServerConsumes )
            {
                throw new Exception( "IAP - feature flag requested to simulate an error after server consumes purchase" );
            }
            // The reject simulation edits the response before OnConsumeFinished reads it, turning
            // it into a send error marked for retry.
            if ( GameFeatures.Instance.IAP_SimulateServerRejectConsume )
            {
                resp.consumePurchase.result = PurchaseResult.message_send_error;
                resp.consumePurchase.retry = true;
            }
            WolfIAP.OnConsumeFinished( resp.consumePurchase );
        }
        /// <summary>
        /// Copies order id and product id onto a Purchase with a fixed in-app item type; null input
        /// gives null.
        /// </summary>
        public static Purchase Yodo1ConvertPurchase(Yodo1U3dProductData productdata) {
            if (productdata == null) {
                return null;
            }
            Purchase purchase = new Purchase();
            purchase.OrderId = productdata.OrderId;
            purchase.ItemType = "ITEM_TYPE_INAPP";
            purchase.Sku = productdata.ProductId;
            Debug.Log("orderid:" + purchase.OrderId);
            Debug.Log("Sku:" + purchase.Sku);
            return purchase;
        }
    }
}
