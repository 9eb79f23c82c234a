using UnityEngine;

public class AvailableDiskSpace
{
    public static long GetAvailableDiskSpaceBytes()
    {
        try
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            return AndroidGetDiskSpace();
#else
            return 100000000000;
#endif
        }
        catch (System.Exception)
        {
            Logger.WarnCh(Ch.Load, "Can't get access to the amount of free disk space remaining");
            return 100000000000;
        }
    }

    private static long AndroidGetDiskSpace ()
    {
        var statFs = new AndroidJavaClass ("android.os.Environment");
        var path = statFs.CallStatic<AndroidJavaObject> ("getDataDirectory");
        var pathStr = path.Call<string> ("getAbsolutePath");
        var fileSystemStatus = new AndroidJavaObject ("android.os.StatFs", pathStr);
        var availableBlocks = fileSystemStatus.Call<long> ("getAvailableBlocksLong");
        var bytesPerBlock = fileSystemStatus.Call<long> ("getBlockSizeLong");
        var availableBytes = availableBlocks * bytesPerBlock;
        return availableBytes;
    }
}
