using System;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

/// <summary>
/// Sends the battle start and the player inputs to the server while a PVP battle is running.
/// </summary>
public class AuditInputRecorder : BaseInputRecorder
{
    private BattleDirector director;
    private string battleId;
    private BattleType battleType;

    public override void SetWorld(TileWorld world)
    {
        base.SetWorld(world);

        director = world.FindComponent<BattleDirector>();
        // BattleDirector must already be on the world, or this throws.
        director.StageChanged += HandleStageChanged;

        // battleId is set only for PVP setups, and nothing is sent without it.
        if (Setup is PVPWorldSetup)
        {
            battleId = ((PVPWorldSetup) Setup).battleId;
            battleType = ((PVPWorldSetup) Setup).battleType;
        }
    }

    private void HandleStageChanged(BattleDirectorStage stage)
    {
        // Sends the start only for a new battle; restores and resumed progress are skipped so the
        // start is not recorded twice.
        if (stage == BattleDirectorStage.BATTLING && !director.IsRestoring && World.BattleSetup != null && World.BattleSetup.PreviousProgress == null)
        {
            BattleReplayTO replay = new BattleReplayTO();
            World.AttackerState.PopulateToSetupTo(replay);

            if (battleId != null)
            {
				RecordOngoingBattleStart.CreateAndEnqueue(battleId, battleType, replay);
            }
        }
    }

    /// <summary>
    /// Camera changes do not need to go to the backend so filter the inputs here
    /// </summary>
    private static bool ShouldSendInput(PlayerInputTO input)
    {
        switch (input.type)
        {
            case PlayerInputTO.Type.CameraFocus:
            case PlayerInputTO.Type.Camera:
                return false;

            default:
                return true;
        }
    }

    // Nothing is done pre-apply as we do not need to record it yet (might need for fix&continue)
    #region BaseInputRecorder

    public override void InputsPreApply(IEnumerable<PlayerInputTO> inputs)
    {
        // Do not record inputs until all inputs are replayed
    }

    /// <summary>
    /// Inputs applied while restoring, or after defeat or the post-battle stage, are not sent.
    /// </summary>
    public override void InputsPostApply(IEnumerable<PlayerInputTO> inputs)
    {
        // Do not record inputs until we are battling and aren't the initial replay is done
        if (battleId != null && inputs != null && !director.IsRestoring && director.Stage != BattleDirectorStage.DEFEATED && director.Stage != BattleDirectorStage.POST_BATTLE)
        {
            // Where is lazy; Any and the enqueue call each walk the filtered sequence.
            inputs = inputs.Where(ShouldSendInput);

            if (inputs.Any())
            {
				RecordOngoingBattleInput.CreateAndEnqueue(battleId, battleType, inputs);
            }
        }
    }

    #endregion
}
