/// <summary>
/// A resource being loaded in the background: loaded once its asset has come.
/// </summary>
public class ResourceHandle
{
	public readonly string AssetId;

	public UnityEngine.Object Asset;

	public ResourceHandle(string assetId)
	{
		AssetId = assetId;
	}

	public bool IsLoaded
	{
		get { return Asset; }
	}
}
