/*
 * Keeps the game configuration and adjusts each config as it is set. Set drops the cached
 * in-alliance requirement and hands the config to the base handle. Outside headless sessions, it
 * then swaps the received asset lists for the baked ones and nulls their private lookup caches by
 * reflection. Troop data is rebuilt from the config last. GetOrCreateInAllianceRequirement finds
 * or creates that requirement on first use and keeps it until the next Set.
 */
using System;
using System.Reflection;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using raksha;
using UnityEngine;

public class GameConfigHandle : ConfigHandle<GameConfig>
{
    private ProfileRequirement inAllianceRequirement;

    public GameConfigHandle(RakshaRoot root) : base(root)
    {
        new StringKeyStringValuePair();
    }

    public override string GetBakedResourcePath()
    {
        return base.GetBakedResourcePath().ToLower();
    }

    protected override bool IsCacheExpired()
    {
        // The cache counts as expired only when the app version changed.
        return App.Instance.DidAppVersionChange();
    }

    public override void Set(GameConfig config)
    {
        inAllianceRequirement = null; // Invalidate local cache so we can pick up a new one in config from server
        base.Set(config);

        if (!Session.IsHeadless)
        {
            // Take the asset lists from the baked config so that the received config does not keep a second copy of them.

            GameConfig bakedConfig = BakedConfig;

            // Both the handle's data and the baked config must exist; otherwise the received asset
            // lists stay as they are.
            if (_data != null && bakedConfig != null)
            {
                _data.unityAssets = bakedConfig.unityAssets;
                _data.unityAssetBundles = bakedConfig.unityAssetBundles;

                // Also clear dictionary that caches unityAssetsById and unityAssetBundlesById
                ClearPrivateField("unityAssetsById", _data);
                ClearPrivateField("unityAssetBundlesById", _data);
            }
        }

        // Rebuild troop data
        TroopUtils.CacheTroopData(config);
    }

    private void ClearPrivateField(string fieldName, object instance)
    {
        FieldInfo field = instance.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
        // The field must exist as a non-public instance field on the runtime type, since GetField
        // returns null otherwise and SetValue then throws.
        field.SetValue(instance, null);
    }

    public ProfileRequirement GetOrCreateInAllianceRequirement()
    {
        if (inAllianceRequirement == null)
        {
            // A match needs alliance true, flag and name don't-care, and no registered value; the
            // match found is cached.
            inAllianceRequirement = (ProfileRequirement)ArrayUtils.Find(Data.requirements,
                r => r as ProfileRequirement != null &&
                     ((ProfileRequirement)r).hasAlliance == BooleanOrDontCare.PositiveTrue &&
                     ((ProfileRequirement)r).hasFlag == BooleanOrDontCare.DontCare &&
                     ((ProfileRequirement)r).hasName == BooleanOrDontCare.DontCare &&
                     ((ProfileRequirement)r).registered == null);
            if (inAllianceRequirement == null)
            {
                // Appending to Data.requirements lets later lookups find the new entry; its id
                // comes from the current clock ticks.
                ArrayUtils.AddToArray(ref Data.requirements,
                    inAllianceRequirement = new ProfileRequirement
                        {
                            id = DateTime.Now.Ticks.ToString(),
                            hasAlliance = BooleanOrDontCare.PositiveTrue,
                            hasFlag = BooleanOrDontCare.DontCare,
                            hasName = BooleanOrDontCare.DontCare
                        });
                Logger.WarnCh("config", "Failed to find in-alliance requirement, so made our own - " + inAllianceRequirement.id);
            }
        }
        return inAllianceRequirement;
    }
}
