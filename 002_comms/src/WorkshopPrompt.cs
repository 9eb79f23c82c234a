using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// After a battle, a troop that earned enough experience for its next stage is offered to the
/// workshop: a prompt, queued for the home HUD, whose button opens the troop's upgrade.
/// </summary>
public static class WorkshopPrompt
{
	/// <summary>
	/// Queues the prompt when the troop's next stage can start; returns whether it did.
	/// </summary>
	public static bool ConsiderShowing(TroopTemplate troop)
	{
		if (troop == null || !troop.IsStageUpgradeAvailable() || !Session.HasProfile || troop.troopUpgradePath == null)
		{
			return false;
		}
		TroopUpgradePath upgradePath = troop.troopUpgradePath;
		string name = Lang.Tran(troop.name, troop.name);
		Session.Instance.Queues.QueueCanvas(hud =>
		{
			BasicDialog.Show(new BasicDialog.DialogData
			{
				Title = Lang.Tran("workshop-prompt-title", "Ready to upgrade"),
				Body = Lang.Tran("workshop-prompt-body", "Troop", name),
				Buttons = new Dictionary<string, Action>
				{
					{ Lang.Tran("workshop-prompt-button", "Upgrade"), () => WeaponUpgradeDialog.Show(upgradePath) }
				}
			});
		}, "workshop-prompt");
		return true;
	}
}
