using UnityEngine;

/// <summary>
/// Names an object so that a highlight (a tutorial's pointer) can find it by its key.
/// </summary>
public class HighlightKey : MonoBehaviour
{
	public string Key;
}
