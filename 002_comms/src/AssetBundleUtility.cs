/*
 * Maps the running player's platform to the name used for asset bundles. GetPlatformName passes
 * Application.platform to the private switch, and any platform not listed, including the editors,
 * gets null.
 */
using UnityEngine;

public static class AssetBundleUtility
{
    public static string GetPlatformName ()
    {
        return GetPlatformForAssetBundles (Application.platform);
    }

    private static string GetPlatformForAssetBundles (RuntimePlatform platform)
    {
        switch (platform)
        {
        case RuntimePlatform.Android:
            return "Android";
        case RuntimePlatform.IPhonePlayer:
            return "iOS";
        case RuntimePlatform.WebGLPlayer:
            return "WebGL";
        // Both web player platforms share the one name "WebPlayer".
        case RuntimePlatform.OSXWebPlayer:
        case RuntimePlatform.WindowsWebPlayer:
            return "WebPlayer";
        case RuntimePlatform.WindowsPlayer:
            return "Windows";
        case RuntimePlatform.OSXPlayer:
            return "OSX";
        default:
            return null;
        }
    }
}
