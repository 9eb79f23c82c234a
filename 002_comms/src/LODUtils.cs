/// <summary>
/// Detail levels as player-facing text.
/// </summary>
public static class LODUtils
{
	public static string ToString(ELODLevel level)
	{
		return level == ELODLevel.Low ? "Low" : "High";
	}
}
