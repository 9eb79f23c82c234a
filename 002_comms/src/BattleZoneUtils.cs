using com.torvinex.wolf.config;

/// <summary>
/// Battle zones' recommended power: the zone's own power scaled by the player's skill factor,
/// which the server works out from past battles and sends with every sync.
/// </summary>
public static class BattleZoneUtils
{
	private static float skillFactor = 1f;

	/// <summary>
	/// A factor of zero or below (not sent) counts as 1.
	/// </summary>
	public static void SetSkillFactor(float factor)
	{
		skillFactor = factor > 0f ? factor : 1f;
	}

	public static float GetPower(BattleZoneTemplate zone)
	{
		return zone == null ? 0f : zone.power * skillFactor;
	}
}
