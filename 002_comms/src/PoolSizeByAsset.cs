using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// For each pooled asset, the size of pool it needs.
/// </summary>
public class PoolSizeByAsset : Dictionary<UnityAsset, int>
{
}
