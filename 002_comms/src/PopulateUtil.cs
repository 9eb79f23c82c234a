using System;

/// <summary>
/// Fills labels that a prefab may leave out: a missing label is skipped.
/// </summary>
public static class PopulateUtil
{
	public static void Populate(UILabel label, string text)
	{
		if (label)
		{
			label.text = text;
		}
	}

	public static void Populate(UILabel label, int value)
	{
		Populate(label, value.ToString());
	}

	/// <summary>
	/// The text is only made when there is a label to show it.
	/// </summary>
	public static void Populate(UILabel label, Func<string> text)
	{
		if (label)
		{
			label.text = text();
		}
	}

	/// <summary>
	/// Shows the label with the text, or hides it when the text is empty.
	/// </summary>
	public static void Activate(UILabel label, string text)
	{
		if (label)
		{
			label.text = text;
			label.gameObject.SetActive(!string.IsNullOrEmpty(text));
		}
	}
}
