/// <summary>
/// Level-of-detail settings, ordered low to high, where Last aliases High.
/// </summary>
public enum ELODLevel
{
	Low,
	High,
	Last = High
};
