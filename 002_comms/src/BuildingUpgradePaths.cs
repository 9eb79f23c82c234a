/// <summary>
/// Upgrade path identifier strings for buildings, kept as compile-time constants.
/// </summary>
public static class BuildingUpgradePaths
{
	public const string Workshop = "uti-workshop";
}
