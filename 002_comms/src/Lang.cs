using System.Collections.Generic;
using com.torvinex.wolf.langconfig;
using raksha;

/// <summary>
/// Player text from the lang config, in the device's language, else the fallback language, else
/// the fallback text given (else the id itself). Replacements fill "[name]" placeholders.
/// </summary>
public static class Lang
{
	private const string DefaultLanguage = "en";

	public static string CurrentLanguage
	{
		get { return DeviceSettings.Language; }
	}

	public static string FallbackLanguage
	{
		get { return DefaultLanguage; }
	}

	public static string Tran(string id)
	{
		return Tran(id, (string)null);
	}

	public static string Tran(string id, string fallback)
	{
		return Tran(id, (Dictionary<string, string>)null, fallback);
	}

	public static string Tran(string id, string replaceKey, string replaceValue)
	{
		return Tran(id, replaceKey, replaceValue, null);
	}

	public static string Tran(string id, string replaceKey, string replaceValue, string fallback)
	{
		return Tran(id, new Dictionary<string, string> { { replaceKey, replaceValue } }, fallback);
	}

	public static string Tran(string id, Dictionary<string, string> replacements, string fallback = null)
	{
		string translation = Lookup(id);
		if (translation == null)
		{
			Logger.DebugCh(LogChannels.LocalisationAudit, "No translation for " + id);
			translation = fallback ?? id;
		}
		return Replace(translation, replacements);
	}

	/// <summary>
	/// As Tran, without noting a missing translation.
	/// </summary>
	public static string TranWithoutDebug(string id, string fallback = null)
	{
		return Lookup(id) ?? fallback ?? id;
	}

	/// <summary>
	/// The description that goes with a name key: the key with "-desc" after it.
	/// </summary>
	public static string TranDesc(string id)
	{
		return Tran(id + "-desc", string.Empty);
	}

	public static bool HasTran(string id)
	{
		LangConfig config = Config.LangConfig;
		return id != null && config != null && config.GetTranslationById(id) != null;
	}

	/// <summary>
	/// Replacements every text written in config may use: "\n" written out stands for a new line.
	/// </summary>
	public static string MakeStandardReplacements(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return text.Replace("\\n", "\n");
	}

	private static string Lookup(string id)
	{
		LangConfig config = Config.LangConfig;
		if (id == null || config == null)
		{
			return null;
		}
		Translation translation = config.GetTranslationById(id);
		if (translation == null)
		{
			return null;
		}
		return Value(translation, CurrentLanguage) ?? Value(translation, FallbackLanguage);
	}

	private static string Value(Translation translation, string language)
	{
		if (language == null)
		{
			return null;
		}
		foreach (StringKeyStringValuePair pair in translation.values)
		{
			if (pair != null && pair.key == language)
			{
				return pair.value;
			}
		}
		return null;
	}

	private static string Replace(string text, Dictionary<string, string> replacements)
	{
		if (replacements == null || text == null)
		{
			return text;
		}
		foreach (KeyValuePair<string, string> pair in replacements)
		{
			text = text.Replace("[" + pair.Key + "]", pair.Value);
		}
		return text;
	}
}
