using UnityEngine;

/// <summary>
/// The frame of a dialog: its title and description labels.
/// </summary>
public class DialogFrame : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel TitleLabel;

	[SymbolInternal]
	public UILabel DescLabel;

	public string Title
	{
		get { return TitleLabel ? TitleLabel.text : null; }
		set { SetLabel(TitleLabel, value); }
	}

	public string Desc
	{
		get { return DescLabel ? DescLabel.text : null; }
		set { SetLabel(DescLabel, value); }
	}

	private static void SetLabel(UILabel label, string text)
	{
		if (label)
		{
			label.text = text;
			label.gameObject.SetActive(!string.IsNullOrEmpty(text));
		}
	}
}
