/// <summary>
/// Design-defined tags that are attached to entities during run-time
/// </summary>
public static class EntityTags
{
	/// <summary>
	/// Tag values are compared as exact strings against design data.
	/// </summary>
	public const string Hidden				= "hidden";
	public const string NotDistractable		= "notDistractable";
}
