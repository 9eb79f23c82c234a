/// <summary>
/// Channel name passed to the logger's channel methods to filter Raksha output.
/// </summary>
public static class RakshaConsts
{
	// Define the log channel for Raksha, to debug Raksha specific bugs
	public const string LOG_CH	= "config";
}
