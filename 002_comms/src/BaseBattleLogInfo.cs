/*
 * Base for battle-log panels that each fill themselves from one battle result; CanShowReplay reads
 * battleResult, so a subclass must store the result in Populate before calling it.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public abstract class BaseBattleLogInfo : MonoBehaviour
{
	protected BattleResultTO battleResult;

	public abstract void Populate(BattleResultTO result, bool isAttack);

	protected bool CanShowReplay()
	{
		// A replay is shown only when it has inputs, was recorded under the current world config's
		// battle config version and has engine version 16.
		return battleResult.replay != null && battleResult.replay.inputs != null && battleResult.replay.configVersion == Config.WorldConfig.battleConfigVersion && battleResult.replay.engineVersion == 16;
	}
}
