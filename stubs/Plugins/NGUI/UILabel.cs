// Stand-in for NGUI's UILabel: a widget holding its text and text settings; lays out and draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
	}

	[SerializeField] string mText = "";

	public int fontSize = 16;
	public Overflow overflowMethod;
	public bool supportEncoding = true;

	/// <summary>
	/// Set on labels whose text is not a translation key or translated text, such as player-written text.
	/// </summary>
	public bool localisationExempt;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public void PopulateText(string text)
	{
		this.text = text;
	}

	public void ProcessText()
	{
	}

	/// <summary>
	/// The link under a point of the label; with no glyphs laid out there is none.
	/// </summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		return null;
	}
}
