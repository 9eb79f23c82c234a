/// <summary>
/// Turns the camera around the troop shown in the troop screens, as the combiner screens do
/// around a combiner.
/// </summary>
public class TroopViewRotater : CombinerViewRotater
{
}
