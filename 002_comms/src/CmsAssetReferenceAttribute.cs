using System;

/// <summary>
/// Marks a string field that holds the id of a config asset (UnityAsset) of the given kind.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CmsAssetReferenceAttribute : Attribute
{
	public readonly Type AssetType;

	public CmsAssetReferenceAttribute(Type assetType)
	{
		AssetType = assetType;
	}
}
