using System.Collections.Generic;

/// <summary>
/// A countdown whose format translation has more slots than the time: each replacement fills its
/// slot ("combiner" → the active combiner's name) next to "Time".
/// </summary>
public class ExtendedCountdown : Countdown
{
	private readonly Dictionary<string, string> replacements = new Dictionary<string, string>();

	public void AddReplacement(string key, string value)
	{
		replacements[key] = value;
	}

	protected override void BuildFormatTran(ref string dateStr)
	{
		if (!string.IsNullOrEmpty(formatTran))
		{
			Dictionary<string, string> tags = new Dictionary<string, string>(replacements);
			tags["Time"] = dateStr;
			dateStr = Lang.Tran(formatTran, tags);
		}
	}
}
