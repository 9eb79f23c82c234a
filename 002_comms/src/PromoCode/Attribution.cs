/*
 * Turns attribution data received as JSON into a promo code redemption and an attribution sync
 * command. Received data is kept in attributionDataRaw, and AttributionCallback acts on it only as
 * far as allowReward and allowSync permit. Both flags stay false until
 * UpdateAndRewardAttributionIfAvailable runs, which sets them once and replays any data already
 * stored.
 */
using System;
using comms;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using JsonFx.Json;

namespace PromoCode
{
    public class Attribution
    {
        private IPromoCodes promoCode;
        private bool allowReward;
        private bool allowSync;
        /// <summary>
        /// Set on the first call to UpdateAndRewardAttributionIfAvailable, so later calls return at
        /// once and the stored data is replayed at most once from there.
        /// </summary>
        private bool haveCheckedAttribution;
        private string attributionDataRaw;

        public void Init(IPromoCodes promoCode, UnityEngine.GameObject kochavaObject, Session session)
        {
            this.promoCode = promoCode;
            PreKochavaSetUp();
            // The coroutine runs on the passed session, because this class is not a MonoBehaviour
            // and cannot start one itself.
            session.StartCoroutine(PostKochavaSetUp());
        }

        public System.Object GetDeviceId()
        {
            return string.Empty;
        }

        public void LinkWithClide(string clide)
        {
            
        }

        public void UpdateAndRewardAttributionIfAvailable()
        {
            if (haveCheckedAttribution)
                return;

            haveCheckedAttribution = true;

            allowReward = true;
            allowSync = true;
            Logger.DebugCh(Ch.Attribution, "RewardForAttributionIsAvailable " + attributionDataRaw);

            // Example: data that arrived before this call was processed with both flags false, so
            // nothing happened then. This call sets the flags and processes the data again, which
            // redeems the code and enqueues the sync.
            if (!String.IsNullOrEmpty(attributionDataRaw))
            {
                AttributionCallback();
            }
        }

        private void PreKochavaSetUp()
        {
        }

        private IEnumerator PostKochavaSetUp()
        {
            yield return new UnityEngine.WaitForEndOfFrame();
        }

        private void AttributionDataReturned(string data)
        {
            // Data that arrives after UpdateAndRewardAttributionIfAvailable has run is acted on at
            // once, because both flags are already true.
            attributionDataRaw = data;
            Logger.DebugCh(Ch.Attribution, "AttributionDataReturned, allowReward: " + allowReward);
            AttributionCallback();
        }

        private void AttributionCallback()
        {
            try
            {
                Logger.DebugCh(Ch.Attribution, "AttributionCallback: " + attributionDataRaw);
                var deserialized = JsonReader.Deserialize<AttributionData>(attributionDataRaw);
                if (deserialized != null)
                {
                    if (allowReward)
                    {
                        var promoCode = deserialized.promoCode;
                        if (!String.IsNullOrEmpty(promoCode))
                        {
                            // The "attribution" PlayerPrefs key is deleted only when the
                            // redemption returns Ok. Any other result leaves the key in place.
                            this.promoCode.Redeem(promoCode,
                                result => {
                                    if (result == RespRedeemPromoCode.RedeemPromoCodeResult.Ok &&
                                        UnityEngine.PlayerPrefs.HasKey("attribution")
                                    )
                                    {
                                        UnityEngine.PlayerPrefs.DeleteKey("attribution");
                                    }
                                });
                        }
                    }

                    if (allowSync)
                    {
                        UpdateKochavaAttributionCommand.CreateAndEnqueue();
                    }
                }
            }
            catch (InvalidCastException e)
            {
                // Only InvalidCastException is caught here; other exceptions from deserializing
                // the raw string reach the caller.
                Logger.DebugCh(Ch.Attribution, "There is no Attribution data " + e.Message);
            }
        }
    }
}

/// <summary>
/// JsonReader fills these public fields from the JSON members of the same names, and
/// AttributionCallback reads only promoCode.
/// </summary>
public class AttributionData
{
    public string user_agent;
    public string date;
    public long timestamp;
    public string network;
    public string network_id;
    public string network_key;
    public string legacy_tracker_id;
    public string campaign;
    public string tier;
    public string tracker;
    public string tracker_id;
    public string site;
    public string country;
    public string attribution_action;
    // ReSharper disable once InconsistentNaming
    public string promoCode;
    // ReSharper disable once InconsistentNaming
    public string ko_click_id;
}
