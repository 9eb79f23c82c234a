using System.Globalization;

/// <summary>
/// Character checks for text the player types: NGUI input validators (they return the character
/// to add, or 0 to refuse it) and the named Unicode range of a character.
/// </summary>
public static class CharUtils
{
	/// <summary>
	/// Names take letters and digits of any script, spaces (not at the start, not two in a row) and
	/// - _ . ' characters.
	/// </summary>
	public static char ValidateNameInput(string text, int charIndex, char addedChar)
	{
		if (char.IsLetterOrDigit(addedChar) || addedChar == '-' || addedChar == '_' || addedChar == '.' || addedChar == '\'')
		{
			return addedChar;
		}
		if (addedChar == ' ' && charIndex > 0 && text != null && charIndex <= text.Length && text[charIndex - 1] != ' ')
		{
			return addedChar;
		}
		return (char)0;
	}

	/// <summary>
	/// Free text takes any printable character except the brackets of NGUI's colour codes.
	/// </summary>
	public static char ValidateBasicInput(string text, int charIndex, char addedChar)
	{
		if (char.IsControl(addedChar) || addedChar == '[' || addedChar == ']')
		{
			return (char)0;
		}
		return addedChar;
	}

	public static bool IsValidNameInput(string name)
	{
		for (int i = 0; i < name.Length; i++)
		{
			if (ValidateNameInput(name, i, name[i]) == 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The script or kind of a character: "latin", "cyrillic", "cjk", "digit"...
	/// </summary>
	public static string GetCharacterRangeName(char c)
	{
		if (char.IsDigit(c))
		{
			return "digit";
		}
		if (c < 0x80)
		{
			return char.IsLetter(c) ? "latin" : "symbol";
		}
		if (c < 0x250)
		{
			return "latin-extended";
		}
		if (c >= 0x370 && c < 0x400)
		{
			return "greek";
		}
		if (c >= 0x400 && c < 0x530)
		{
			return "cyrillic";
		}
		if (c >= 0x590 && c < 0x600)
		{
			return "hebrew";
		}
		if (c >= 0x600 && c < 0x700)
		{
			return "arabic";
		}
		if (c >= 0xE00 && c < 0xE80)
		{
			return "thai";
		}
		if (c >= 0x3040 && c < 0x3100)
		{
			return "kana";
		}
		if (c >= 0xAC00 && c < 0xD7B0)
		{
			return "hangul";
		}
		if (c >= 0x4E00 && c < 0xA000)
		{
			return "cjk";
		}
		return char.GetUnicodeCategory(c) == UnicodeCategory.OtherLetter ? "other-letter" : "other";
	}
}
