using UnityEngine;

/// <summary>
/// A set of labels filled by index: SetText fills the first, SetText2 and SetText3 the second and
/// third.
/// </summary>
public class LabelSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel[] InternalLabels;

	public UILabel GetLabel(int index)
	{
		if (InternalLabels == null || index < 0 || index >= InternalLabels.Length)
		{
			return null;
		}
		return InternalLabels[index];
	}

	public string GetText(int index)
	{
		UILabel label = GetLabel(index);
		return label ? label.text : null;
	}

	public void SetText(string text, int index = 0)
	{
		UILabel label = GetLabel(index);
		if (label)
		{
			label.text = text;
		}
	}

	public void SetText2(string text)
	{
		SetText(text, 1);
	}

	public void SetText3(string text)
	{
		SetText(text, 2);
	}
}
