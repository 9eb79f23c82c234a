using UnityEngine;

/// <summary>
/// Makes a view findable by a highlight under the key its owner gives it.
/// </summary>
public class ActionHighlightUi : MonoBehaviour
{
	public void SetHighlightKey(string key)
	{
		HighlightsManager.SetHighlightKeyForObject(gameObject, key);
	}
}
