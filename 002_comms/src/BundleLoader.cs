using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Asset bundles named in the game config. A bundle is cached once its folder is under the
/// persistent data folder's "bundles"; this player downloads none, so a bundle not there fails to
/// load. With no bundles in the config, every asset comes from Resources.
/// </summary>
public static class BundleLoader
{
	public class AssetBundleStatus
	{
		public readonly string Name;

		public AssetBundle AssetBundle { get; private set; }

		public bool IsLoaded
		{
			get { return AssetBundle != null; }
		}

		private bool loading;

		/// <summary>
		/// Download progress, 0 to 1.
		/// </summary>
		public event Action<float> Progress;

		public event Action<string> Error;

		public AssetBundleStatus(string name)
		{
			Name = name;
		}

		private string Folder
		{
			get { return Path.Combine(BundlesFolder, Name); }
		}

		public bool IsCached()
		{
			return Directory.Exists(Folder);
		}

		/// <summary>
		/// Bytes still to download: none once cached; unknown (0) otherwise, as no server lists sizes.
		/// </summary>
		public long BundleSize
		{
			get { return 0; }
		}

		/// <summary>
		/// Loads the bundle, or waits while another caller loads it. With throwOnError a failure is
		/// also raised as an error incident.
		/// </summary>
		public IEnumerator LoadOrWaitLoad(bool throwOnError)
		{
			while (loading)
			{
				yield return null;
			}
			if (IsLoaded)
			{
				yield break;
			}
			loading = true;
			AssetBundle = IsCached() ? AssetBundle.LoadFromFile(Folder) : null;
			loading = false;
			if (AssetBundle != null)
			{
				if (Progress != null)
				{
					Progress(1f);
				}
				yield break;
			}
			string message = "Asset bundle " + Name + " could not be loaded";
			Logger.WarnCh(LogChannels.Asset, message);
			if (Error != null)
			{
				Error(message);
			}
			if (throwOnError)
			{
				App.Instance.Errors.Throw(new ErrorIncident(ErrorCodes.AssetBundleDownloadError, null, message));
			}
		}
	}

	private static readonly Dictionary<string, AssetBundleStatus> statuses = new Dictionary<string, AssetBundleStatus>();

	private static string BundlesFolder
	{
		get { return Path.Combine(Application.persistentDataPath, "bundles"); }
	}

	public static bool UseAssetBundles()
	{
		return Config.Shared != null && Config.Shared.unityAssetBundles.Length > 0;
	}

	/// <summary>
	/// Null for a bundle the config does not name.
	/// </summary>
	public static AssetBundleStatus GetBundleStatus(string name)
	{
		AssetBundleStatus status;
		if (statuses.TryGetValue(name, out status))
		{
			return status;
		}
		if (Config.Shared == null || Config.Shared.GetUnityAssetBundleById(name) == null)
		{
			return null;
		}
		status = new AssetBundleStatus(name);
		statuses[name] = status;
		return status;
	}

	public static AssetBundleStatus[] GetBundleStates(string[] names)
	{
		return names.Select(GetBundleStatus).Where(s => s != null).ToArray();
	}

	public static float GetSizeToDownload(string[] names)
	{
		return GetBundleStates(names).Where(s => !s.IsCached()).Sum(s => s.BundleSize);
	}
}
