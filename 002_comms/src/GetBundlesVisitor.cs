using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Collects the asset bundles a world needs before it is shown: one per troop identity (and per
/// combiner) that can appear.
/// </summary>
public class GetBundlesVisitor
{
	public readonly List<string> BundleNames = new List<string>();

	private void Add(string bundleName)
	{
		if (!string.IsNullOrEmpty(bundleName) && !BundleNames.Contains(bundleName))
		{
			BundleNames.Add(bundleName);
		}
	}

	public void Visit(CombinerLevelTemplate combiner)
	{
		if (combiner != null && combiner.combiner != null)
		{
			Add("combiner_" + combiner.combiner.id + ".assetbundle");
		}
	}

	public void Visit(TroopTemplate troop)
	{
		if (troop != null)
		{
			Visit(troop.troopUpgradePath);
		}
	}

	public void Visit(TroopUpgradePath path)
	{
		if (path != null && path.troopIdentity != null)
		{
			Add(TroopUtils.GetAssetBundleName(path.troopIdentity));
		}
	}

	/// <summary>
	/// Items of kinds that need no bundle of their own are passed over.
	/// </summary>
	public void VisitList<T>(IEnumerable<T> items)
	{
		if (items == null)
		{
			return;
		}
		foreach (T item in items)
		{
			if (item is TroopTemplate)
			{
				Visit(item as TroopTemplate);
			}
			else if (item is TroopUpgradePath)
			{
				Visit(item as TroopUpgradePath);
			}
			else if (item is CombinerLevelTemplate)
			{
				Visit(item as CombinerLevelTemplate);
			}
		}
	}
}
