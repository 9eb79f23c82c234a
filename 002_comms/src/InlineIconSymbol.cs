using UnityEngine;

/// <summary>
/// An icon that follows the end of a label's text ("1,250 [gem]"): Reposition moves it after the
/// text whenever the text changes.
/// </summary>
public class InlineIconSymbol : MonoBehaviour
{
	[SerializeField] private UILabel label;
	[SerializeField] private UIWidget icon;
	[SerializeField] private float spacing = 4f;

	/// <summary>
	/// Width of one character of the label's font size, as the text is not measured.
	/// </summary>
	private const float CharWidthPerFontSize = 0.6f;

	public void Reposition()
	{
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		if (label == null || icon == null)
		{
			return;
		}
		string text = label.text ?? string.Empty;
		float textWidth = text.Length * label.fontSize * CharWidthPerFontSize;
		Vector3 pos = label.transform.localPosition;
		icon.transform.localPosition = new Vector3(pos.x + textWidth + spacing, pos.y, pos.z);
		icon.gameObject.SetActive(text.Length > 0);
	}
}
