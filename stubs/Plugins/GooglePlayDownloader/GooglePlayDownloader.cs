// Stand-in for the Google Play OBB downloader plug-in: expansion files live in a folder under the app's data path.
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	const string MainObbName = "main.obb";

	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		string path = Path.Combine(expansionFilePath, MainObbName);
		return File.Exists(path) ? path : null;
	}

	public static string GetPathForSavingOBB()
	{
		return Path.Combine(GetExpansionFilePath(), MainObbName);
	}
}
