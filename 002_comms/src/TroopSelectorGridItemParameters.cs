/// <summary>
/// How a troop cell shows its troop: marked as the current choice, or greyed out as not
/// available.
/// </summary>
public class TroopSelectorGridItemParameters
{
	public bool Selected;
	public bool Unavailable;
}
