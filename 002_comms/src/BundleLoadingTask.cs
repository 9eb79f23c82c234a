/*
 * A loading step that downloads and loads a set of asset bundles, weighted by the bytes still to
 * download. On a carrier data connection with more than 10000 bytes uncached, it holds a notice
 * dialog open until the static isWarningShow flag is set. It then hands the names to
 * ResourceLoader and forwards the overall progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Yodo1;

public class BundleLoadingTask : LoadingTask
{
	public static bool isWarningShow;

	public string[] BundleNames
	{
		get;
		private set;
	}

	public void SetBundleNames(IEnumerable<string> bundleNames)
	{
		BundleNames = bundleNames.ToArray();
	}

	public void ComputeTaskWeight()
	{
		TaskWeight = BundleLoader.GetSizeToDownload(BundleNames);
	}

	protected override IEnumerable Load()
	{
		if (BundleNames == null || !BundleLoader.UseAssetBundles())
		{
			yield break;
		}
		long size = BundleLoader.GetBundleStates(BundleNames).Sum((BundleLoader.AssetBundleStatus p) => (!p.IsCached()) ? p.BundleSize : 0);
		Utils.DebugColorG("BundleSize: " + size);
		if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork && size > 10000 && !isWarningShow)
		{
			DataDownLoadNoteDialog dialog = DataDownLoadNoteDialog.Show(Lang.Tran("key-wifinotice"));
			// Waits frame by frame until isWarningShow is set; if the dialog has been destroyed
			// meanwhile, it is shown again.
			while (!isWarningShow)
			{
				if (!dialog)
				{
					dialog = DataDownLoadNoteDialog.Show(Lang.Tran("key-wifinotice"));
				}
				yield return null;
			}
			Utils.DebugColorG("DataDownLoadNoteDialog");
		}
		if (BundleLoader.GetBundleStates(BundleNames).Any((BundleLoader.AssetBundleStatus bs) => !bs.IsCached()))
		{
			SetText(Lang.Tran("loading-bundles", "Downloading additional content... "));
		}
		Logger.InfoCh("load", "Loading bundles: ", string.Join(",", BundleNames));
		yield return ResourceLoader.Instance.LoadBundlesAsync(BundleNames, delegate(float totalProgress, float bundleProgress, string bundleName)
		{
			// Only values strictly between 0 and 1 are reported; LoadingTask itself sets Progress
			// to 1 when this enumerator ends.
			if (totalProgress > 0f && totalProgress < 1f)
			{
				SetProgress(totalProgress);
			}
		});
	}
}
