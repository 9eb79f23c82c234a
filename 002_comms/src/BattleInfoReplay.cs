/*
 * Drives the replay button for one battle. Populate stores the result and sets the button's look
 * from CanShowReplay. ShowReplay runs a coroutine that re-checks the replay, then either starts it
 * or shows a not-available dialog.
 */
using com.torvinex.wolf;
using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoReplay : BaseBattleLogInfo
{
	public ButtonSymbol Button;

	public override void Populate(BattleResultTO result, bool isAttack)
	{
		battleResult = result;
		if (Button != null)
		{
			if (CanShowReplay())
			{
				// Disabling and then enabling puts the button back into its enabled state.
				Button.Disable();
				Button.Enable();
			}
			else
			{
				Button.EnableUsingDisabledState();
			}
		}
	}

	public void ShowReplay()
	{
		StartCoroutine(DoShowReplay());
	}

	public IEnumerator DoShowReplay()
	{
		if (CanShowReplay())
		{
			BattleReplayId battleReplayId = new BattleReplayId();
			battleReplayId.AttackClide = battleResult.attackerClide;
			battleReplayId.ReplayId = battleResult.battleId;
			battleReplayId.battleType = battleResult.type;
			// Yields the replay command's result. The yield break then stops the fallback dialog
			// from opening after a replay has started.
			yield return ReplayAttackCommand.StartCoroutine(battleReplayId, null, true);
			yield break;
		}
		BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-2")
		{
			Title = Lang.Tran("replay-not-available-title", "Replay"),
			Headline = Lang.Tran("replay-not-available-headline", "Sorry!"),
			Body = Lang.Tran("replay-not-available", "Replay not available.")
		};
		BasicDialog.Show(dialogData);
	}
}
