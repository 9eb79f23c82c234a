/*
 * Shows a share-replay button only when the battle can be shared to chat and also replayed, and
 * hides it otherwise. ShareReplay checks again that the battle can be shared before starting the
 * share.
 */
using comms;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleInfoShareReplay : BaseBattleLogInfo
{
	public ButtonSymbol Button;

	public override void Populate(BattleResultTO result, bool isAttack)
	{
		battleResult = result;
		if (Button != null)
		{
			if (SendChatCommand.CanShareReplay(battleResult) && CanShowReplay())
			{
				Button.Disable();
				Button.Enable();
			}
			else
			{
				Button.gameObject.SetActive(false);
			}
		}
	}

	public void ShareReplay()
	{
		if (SendChatCommand.CanShareReplay(battleResult))
		{
			SendChatCommand.StartShareReplay(battleResult, null);
		}
	}
}
