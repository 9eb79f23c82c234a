/// <summary>
/// Cues for world effects: cast start, being attacked, and two sounds.
/// </summary>
public enum WorldVFXType
{
	StartCast,
	Attacked,
	AttackedSound,
	CastedSound
}
