/// <summary>
/// What a log line is about, written before its message.
/// </summary>
public static class Contexts
{
	public const string Faction = "faction";
}
