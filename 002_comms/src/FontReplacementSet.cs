using System.Collections.Generic;

/// <summary>
/// Fonts to use instead of the game's own for a language whose letters they lack; shipped in the
/// language's font bundle. The set most recently applied stays in force until cleared.
/// </summary>
public class FontReplacementSet : UnityEngine.Object
{
	private static FontReplacementSet current;

	/// <summary>
	/// Font names: each font of the game's, with the font that replaces it.
	/// </summary>
	public List<string> originalFonts = new List<string>();

	public List<string> replacementFonts = new List<string>();

	public void Replace()
	{
		current = this;
		Logger.InfoCh(LogChannels.Localisation, "Font replacements: " + originalFonts.Count);
	}

	public static void Clear()
	{
		current = null;
	}
}
