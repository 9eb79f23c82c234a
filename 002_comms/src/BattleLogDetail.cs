/*
 * Fills the detail pane for a selected battle from the viewer's side. On an attack the enemy is
 * the defender; on a defence it is the attacker. After the header labels are set, each non-null
 * attached info panel gets the same result and flag.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

public class BattleLogDetail : MonoBehaviour
{
	public UILabel EnemyNameLabel;

	public UILabel EnemyAllianceLabel;

	public UILabel DestructionLabel;

	public UILabel TimeTakenLabel;

	public BaseBattleLogInfo[] battleLogInfos;

	public void Populate(BattleResultTO resultTo, bool isAttack)
	{
		// A null result leaves all labels and panels as they were.
		if (resultTo != null)
		{
			PopulateUtil.Populate(EnemyNameLabel, (!isAttack) ? resultTo.attackerName : resultTo.defenderName);
			AllianceTO allianceTO = (!isAttack) ? resultTo.attackerAlliance : resultTo.defenderAlliance;
			PopulateUtil.Activate(EnemyAllianceLabel, (allianceTO != null) ? allianceTO.name : string.Empty);
			// The destruction text comes from a delegate. With destruction 75 and no translation,
			// the fallback gives "75% Destruction".
			PopulateUtil.Populate(DestructionLabel, delegate
			{
				string tag = "percent-destruction";
				Dictionary<string, string> replacements = new Dictionary<string, string>();
				replacements.Add("Amount", resultTo.destruction.ToString());
				return Lang.Tran(tag, replacements, "[Amount]% Destruction");
			});
			PopulateUtil.Populate(TimeTakenLabel, DateUtils.CreateFriendlyTimeSpanString(ConfigUtils.GetTimeTaken(resultTo, true), string.Empty, false));
			foreach (BaseBattleLogInfo baseBattleLogInfo in battleLogInfos)
			{
				if (baseBattleLogInfo != null)
				{
					baseBattleLogInfo.Populate(resultTo, isAttack);
				}
			}
		}
	}
}
