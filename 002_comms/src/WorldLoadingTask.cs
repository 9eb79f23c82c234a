/*
 * Resumes an unfinished battle or loads the home world as a loading step. It reads the active
 * attack found by the linked SyncLoadingTask and, if the restore-battle feature resolves true,
 * rebuilds a world for the attack's battle type. It then releases the transition and yields to the
 * scene change.
 */
using System.Collections;
using System.Collections.Generic;
using comms;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class WorldLoadingTask : LoadingTask
{
	/// <summary>
	/// Must be assigned before Load runs, because its ActiveAttack is read unchecked.
	/// </summary>
	public SyncLoadingTask SyncTask;

	protected override IEnumerable Load()
	{        
		var session = GetComponent<Session>();

		var activeAttack = SyncTask.ActiveAttack;
		bool restoreAttack = activeAttack != null && ConfigUtils.Resolve(Config.Features.restoreOngoingBattle, false);

		SetText(restoreAttack ? Lang.Tran("loading-previous-attack", "Returning to battle...") : Lang.Tran("loading-world", "Loading homeworld..."));
		// Waits one frame so the loading text can appear before restore work begins.
		yield return null;

		TileWorld world = null;

		if (restoreAttack) {
			switch (activeAttack.battleType) {
			case BattleType.Campaign:
				world = StartCampaignCommand.RestoreCampaign(activeAttack);
				break;
			case BattleType.War:
				// A war battle resumes only if a war is in progress and yields a node to attack;
				// otherwise world stays null.
				var war = Session.Instance.Contests.War as WarStageInProgress;
				WarNodeTO node = null;
				if (war != null) {
					node = war.GetPlayerNodeToAttack();
					if (node != null) {
						world = AttackPlayerCommand.RestorePreviousWarNodeAttack(activeAttack, node);
					} else {
						Logger.WarnCh("load", "Got active war battle to resume, but no next node to attack");
					}
				} else {
					Logger.WarnCh("load", "Got active war battle to resume, but no in progress war");
				}
				break;
			case BattleType.MP:
			case BattleType.BossRush:
				world = AttackPlayerCommand.RestorePreviousFindPlayerToAttack(activeAttack);
				break;
			default:
				Logger.ErrorCh("load", ErrorCategory.General, "Don't know battle type " + activeAttack.battleType);
				break;
			}
		}

		ReleaseTransition();

		// World is null when restore is off, the type is unknown or a war check failed, so the
		// home or last-attack path runs.
		if (world != null) {
			yield return session.Scenes.GoToWorld(world, null, null);
		} else {
			yield return session.Scenes.GoToHomeOrLastAttack();
		}
	}
}
