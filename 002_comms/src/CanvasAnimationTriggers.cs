/// <summary>
/// Animator trigger names for canvas views, kept as string constants.
/// </summary>
public static class CanvasAnimationTriggers
{
	public const string Celebrate = "Celebrate";
}
