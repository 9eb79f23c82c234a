/*
 * Shows portraits of the troops and combiners the attacker deployed, read from the replay's input
 * log, and labels the panel with the attacker faction's name. Each deploy input becomes a pair of
 * id and technique level. Each portrait then looks up its id in both the troop and the combiner
 * templates.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TroopsDeployed : BaseBattleLogInfo
{
	private class TroopDeploy
	{
		public string id;

		public int techniqueLevel;
	}

	public PortraitPanelSymbol TroopDeployedPrefab;

	public SAUIGrid Grid;

	public UILabel DeployedLabel;

	public LocaliseLabel LocaliseLabel;

	private List<PortraitPanelSymbol> TroopSymbols = new List<PortraitPanelSymbol>();

	public override void Populate(BattleResultTO result, bool isAttack)
	{
		if (result.replay != null && result.replay.inputs != null)
		{
			// Keeps troop and combiner deploy inputs in replay order, and drops any input that
			// carries neither payload.
			IEnumerable<TroopDeploy> enumerable = from i in result.replay.inputs
				where i.type == PlayerInputTO.Type.DEPLOY_TROOP || i.type == PlayerInputTO.Type.DEPLOY_COMBINER
				select GetTroopDeployForPlayerInput(i) into troop
				where troop != null
				select troop;
			ContentFiller.ContentFill(Grid, TroopDeployedPrefab, TroopSymbols, enumerable, ResolveTemplateIdForPortrait);
			// The label is left unchanged when the faction is empty or unknown.
			if (DeployedLabel != null && LocaliseLabel != null && !string.IsNullOrEmpty(result.attackerFaction))
			{
				FactionConfig factionConfigById = Config.Shared.GetFactionConfigById(result.attackerFaction);
				if (factionConfigById != null)
				{
					Dictionary<string, string> tags = new Dictionary<string, string>
					{
						{
							"UserFaction",
							Lang.Tran(factionConfigById.name, null)
						}
					};
					DeployedLabel.text = SALang.Tran(LocaliseLabel.Key, tags, null);
				}
			}
		}
	}

	private static TroopDeploy GetTroopDeployForPlayerInput(PlayerInputTO input)
	{
		// When both payloads are set, the combiner wins, and its technique level stays 0.
		if (input.deployCombiner != null)
		{
			TroopDeploy combinerDeploy = new TroopDeploy();
			combinerDeploy.id = input.deployCombiner.combinerId;
			return combinerDeploy;
		}
		if (input.deployTroop != null)
		{
			TroopDeploy troopDeploy = new TroopDeploy();
			troopDeploy.id = input.deployTroop.troopId;
			troopDeploy.techniqueLevel = input.deployTroop.techniqueLevel;
			return troopDeploy;
		}
		Logger.WarnCh("UI", "Error processing troop/combiner deploy input");
		return null;
	}

	private void ResolveTemplateIdForPortrait(PortraitPanelSymbol portrait, TroopDeploy troop)
	{
		TroopTemplate troopById = Config.Shared.GetTroopById(troop.id);
		if (troopById != null)
		{
			portrait.SetTemplate(troopById, false, troop.techniqueLevel);
		}
		// Both lookups use the same id. If the id matches both kinds, the combiner template is
		// applied last.
		CombinerLevelTemplate combinerLevelTemplateById = Config.Shared.GetCombinerLevelTemplateById(troop.id);
		if (combinerLevelTemplateById != null)
		{
			portrait.SetTemplate(combinerLevelTemplateById, false, true);
		}
	}
}
