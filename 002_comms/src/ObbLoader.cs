/*
 * Coroutine that downloads an expansion file with Unity's WWW, reports its progress, saves the
 * downloaded bytes under the expansion path and then launches a restarter activity on Android.
 * Load first asks CheckForObbOnStart and ends with no download when that returns true; otherwise
 * it polls the request and sends errors to onError, or to the error log when no handler is given.
 * The file is written only when the request reports no error.
 */
using System.Collections;
using UnityEngine;

public static class ObbLoader {
    public static IEnumerator Load(System.Action<float> onProgress, System.Action<string> onError) {
        if ( CheckForObbOnStart() )
            yield break;

        string mainPath = string.Empty;
        WWW www = null;

        if (www == null) {
            try {
                www = new WWW(mainPath);
            } catch (System.Exception e) {
                if (onError != null) {
                    onError(e.Message);
                } else {
                    Debug.LogError(e.Message);
                }
                yield break;
            }

            // Progress is read after each 0.2 second wait, so the first report to onProgress comes
            // only after that delay.
            while (www != null && !www.isDone) {
                yield return new WaitForSeconds(0.2f);
                if (www != null) {
                    onProgress(www.progress);
                }
            }
        }

        if (www.error != null) {
            Debug.Log("www load obb error: " + www.error);
            if (onError != null) {
                onError(www.error);
            }
            else {
                Debug.LogError(www.error);
            }
        } else {
            // The folder is created first because File.WriteAllBytes does not create missing
            // directories.
            System.IO.Directory.CreateDirectory(GooglePlayDownloader.GetExpansionFilePath());
            byte[] fileData = www.bytes;
            if (fileData != null)
                System.IO.File.WriteAllBytes(GooglePlayDownloader.GetPathForSavingOBB(), fileData);
            else{
                Debug.Log("load obb: Bytes were null");
            }
        }
        // The one-second pause and the restart run after both the error branch and the success
        // branch.
        yield return new WaitForSeconds(1f);

        RestartGameAfterOBBDownload();
        yield return new WaitForSeconds(1f);
    }

    static bool CheckForObbOnStart() {
        if (string.IsNullOrEmpty(string.Empty))
            return true; //assume obb is in apk
        
        Debug.Log("Start Preloading Obb");

        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        Debug.Log("Exp path: " + expPath);

        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        Debug.Log("Main path: " + mainPath);

        // A null main path means no expansion file was found, so preloading is needed.
        return mainPath != null;
    }

    static void RestartGameAfterOBBDownload() {
        using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject intent = new AndroidJavaObject(
                                                             "android.content.Intent",
                                                             unityActivity,
                                                             new AndroidJavaClass("com.torvinex.unity3d.obb_downloader.ObbDownloaderGameRestarterActivity")
                                                             );

            // 0x10000 is the Android Intent FLAG_ACTIVITY_NO_ANIMATION value, as the variable name
            // says.
            int flagActivityNoAnimation = 0x10000;
            intent.Call<AndroidJavaObject>("addFlags", flagActivityNoAnimation);
            unityActivity.Call("startActivity", intent);

            // A pending Java exception from the calls above is printed and then cleared, so it
            // does not carry into later JNI calls.
            if (AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero) {
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
            }
        }
    }
}
