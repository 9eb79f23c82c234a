using System.Collections.Generic;

/// <summary>
/// What each alliance member has put into one points event.
/// </summary>
public class UserEventContributions
{
	private readonly Dictionary<string, int> pointsByClide = new Dictionary<string, int>();

	public void ContributorUpdate(string clide, int points)
	{
		pointsByClide[clide] = points;
	}
}
