using System.Globalization;

/// <summary>
/// The device's locale ("en_US") and the country key that config country lists are matched with.
/// </summary>
public static class LocaleKeyMap
{
	/// <summary>
	/// The device locale as language_COUNTRY; null when the device names none.
	/// </summary>
	public static string GetLocale()
	{
		string name = CultureInfo.CurrentCulture.Name;
		return string.IsNullOrEmpty(name) ? null : name.Replace('-', '_');
	}

	/// <summary>
	/// The lowercase country of a locale ("en_US" gives "us"), or of a country code; null for none.
	/// </summary>
	public static string GetLocaleCode(string locale)
	{
		if (string.IsNullOrEmpty(locale))
		{
			return null;
		}
		string[] tokens = locale.Split('_');
		return tokens[tokens.Length - 1].ToLower();
	}
}
