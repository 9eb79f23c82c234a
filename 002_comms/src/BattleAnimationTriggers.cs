/// <summary>
/// Animator trigger names for battle views, kept as string constants.
/// </summary>
public static class BattleAnimationTriggers
{
	public const string Flinch = "Flinch";
}
