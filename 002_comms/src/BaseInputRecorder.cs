/*
 * Abstract world component declaring hooks that receive a batch of player inputs before and after
 * it is applied; PopulateToTO copies attacker state into a replay.
 */
using System.Collections.Generic;

using com.torvinex.wolf.model;

public abstract class BaseInputRecorder : TileWorldComponent 
{
    public abstract void InputsPreApply(IEnumerable<PlayerInputTO> inputs);
    public abstract void InputsPostApply(IEnumerable<PlayerInputTO> inputs);

    protected BaseInputRecorder() {}

    protected virtual void PopulateToTO(BattleReplayTO replay)
    {
        World.AttackerState.PopulateToSetupTo(replay);
    }
}
