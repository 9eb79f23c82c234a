/// <summary>
/// Areas of the game named in error logs, for sorting reports.
/// </summary>
public static class LogDomain
{
	public const string WorldRender = "worldrender";
}
