using UnityEngine;

/// <summary>
/// Gives objects the keys highlights find them by.
/// </summary>
public static class HighlightsManager
{
	/// <summary>
	/// Gives the object the key (its HighlightKey, added when it has none).
	/// </summary>
	public static HighlightKey SetHighlightKeyForObject(GameObject go, string key)
	{
		HighlightKey highlight = go.GetComponent<HighlightKey>();
		if (!highlight)
		{
			highlight = go.AddComponent<HighlightKey>();
		}
		highlight.Key = key;
		return highlight;
	}
}
