using UnityEngine;

/// <summary>
/// A label that shows the translation of its key: set in the prefab, read by the scripts that
/// fill the label with tags of their own.
/// </summary>
public class LocaliseLabel : MonoBehaviour
{
	public string Key;

	void Start()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(Key) && string.IsNullOrEmpty(label.text))
		{
			label.text = Lang.Tran(Key, Key);
		}
	}
}
