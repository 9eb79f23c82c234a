/// <summary>
/// String tag identifiers for buildings; AllTags lists the named constants plus further tag
/// strings, and EntityConfigUtils.HasTag checks tags such as "hidden" and "wall" by exact match.
/// </summary>
public static class BuildingTags
{
	public const string Castle = "castle";
	public const string Wall = "wall";
	public const string NotMovable = "notMovable";
	public const string FallbackManaSink = "fallbackManaSink";
	public const string NotSelectableByAttacker = "notSelectableByAttacker";
	public static string[] AllTags = new string[]
	{
		Castle,
		Wall,
		"notwall",
		"ground",
		NotMovable,
		FallbackManaSink,
		NotSelectableByAttacker,
		"defence",
		"resource",
		"hidden",
		"deployable",
		"buffable",
		"outpost",
		"dronepad",
	};
}
