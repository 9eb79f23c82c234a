/// <summary>
/// Localisation testing: while on, localised text shown in labels is marked and lengthened, so
/// text that was never localised, and labels too small for longer languages, stand out. Text that
/// is not localised (player names, what the player typed) is left as it is.
/// </summary>
public static class LangLocaliseTest
{
	public static bool Active { get; set; }

	public static string PostProcessUILabel(UILabel label, string text, bool localised)
	{
		if (!Active || !localised || string.IsNullOrEmpty(text))
		{
			return text;
		}
		// A third longer, as translations often are.
		return "[" + text + new string('~', text.Length / 3) + "]";
	}
}
