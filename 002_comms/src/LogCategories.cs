/// <summary>
/// Logger channels named by what a line is about.
/// </summary>
public static class LogCategories
{
	public const string Config = "config";
	public const string UI = "ui";
	public const string Network = "network";
}
