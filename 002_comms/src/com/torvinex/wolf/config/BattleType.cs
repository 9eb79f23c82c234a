/*
 * Names battle kinds as five numeric values, with many aliases sharing each value, so different
 * spellings compare equal.
 */
namespace com.torvinex.wolf.config
{
	public enum BattleType
	{
		PVP = 0,
		pvp = PVP,
		MP = PVP,
		RealPlayer = PVP,
		CAMPAIGN = 1,
		Campaign = CAMPAIGN,
		WAR_NODE = 2,
		War = WAR_NODE,
		POINTS_EVENT = 3,
		POINTSEVENT = POINTS_EVENT,
		pointEvent = POINTS_EVENT,
		EVENT = POINTS_EVENT,
		EventBattle = POINTS_EVENT,
		SEASONAL = POINTS_EVENT,
		BossRush = POINTS_EVENT,
		SIMULATED = 4
	}
}
