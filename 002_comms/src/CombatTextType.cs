/// <summary>
/// Categories of floating combat text: the two sides, buildings, and heals.
/// </summary>
public enum CombatTextType
{
	Autobot,
	Decepticon,
	Building,
	EntityHeal
}
