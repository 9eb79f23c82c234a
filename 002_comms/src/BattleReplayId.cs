/*
 * Identifies a stored battle replay by its attacker Clide, replay id and battle type.
 */
using com.torvinex.wolf.config;

public class BattleReplayId
{
	public string AttackClide;

	public string ReplayId;

	public BattleType battleType;
}
