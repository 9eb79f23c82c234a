/*
 * Applies an instant troop upgrade and logs a level-up analytics event. The troop id and XP are
 * recorded before Apply and read again afterwards. A battle result, when present, adds the battle
 * id, zone and HQ-destroyed flag to the event. HandleMocked runs only Apply.
 */
using System;
using com.torvinex.wolf.commands;
using comms;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using com.torvinex.wolf.model;

namespace comms
{
	class UpgradeTroopInstantCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;
		private BattleResultTO battleResult;

		public UpgradeTroopInstantCommand() : base()
		{
		}

		public static void CreateAndEnqueue(TroopLevelTO troopLevel, BattleResultTO battle = null)
		{
			UpgradeTroopInstantCommand cmd = new UpgradeTroopInstantCommand();
			cmd.troopLevel = troopLevel;
			cmd.battleResult = battle;
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			// The id is captured before Apply, so analytics reports the pre-upgrade troop id,
			// while troopIdAfter is read after Apply.
			String troopId = troopLevel.troopId;
			req.upgradeTroop = new ReqUpgradeTroop()
			{
				troopIdBefore = troopLevel.troopId,
				xpBefore = troopLevel.xp
			};

			Apply();

			TroopTemplate template = TroopUtils.GetTemplate(troopLevel);
			// The level comes from the template resolved after Apply, and it falls back to 0 when
			// no template matches.
			int level = template == null ? 0 : template.level;
			Dictionary<string, string> dict = new Dictionary<string, string>()
			{
				{"ig_item", troopId},
				{"troop_level", "" + level},
				{"ig_item_currency_type", "troop_xp"},
				{"ig_item_group", "xp"}
			};
			if (battleResult != null)
			{
				dict["transaction_id"] = battleResult.battleId;
				dict["pv_battlezone"] = "" + battleResult.battleZoneId;
				// The flag is "True" only at full destruction. For example, 0.95 gives "False" and
				// 1.0 gives "True".
				dict["pv_hq_destroy"] = "" + (battleResult.castleDestruction >= 1.0f);
			}
			Analytics.TrackEvent("troop.level.up", dict);

			req.upgradeTroop.xpAfter = troopLevel.xp;
			req.upgradeTroop.troopIdAfter = troopLevel.troopId;
		}

		internal override void HandleMocked()
		{
			Apply();
		}

		private void Apply()
		{
			Session.Instance.Profile.Troops.ApplyUpgradeTroop(troopLevel);		
		}
	}
}
