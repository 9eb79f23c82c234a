using System.Collections.Generic;

/// <summary>
/// The translations of the UI framework's views: the game's own.
/// </summary>
public static class SALang
{
	public static string Tran(string key, Dictionary<string, string> replacements, string fallback)
	{
		return Lang.Tran(key, replacements, fallback);
	}
}
