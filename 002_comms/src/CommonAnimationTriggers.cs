/// <summary>
/// Reflects animator triggers and parameters shared cross different entity views.
/// </summary>
public static class CommonAnimationTriggers
{
	/// <summary>
	/// Trigger names are case-sensitive and must match the animator controllers.
	/// </summary>
	public const string MinionSpin = "MinionSpin";
	public const string MinionLand = "MinionLand";
}
