/*
 * Fills one battle-log row: how long ago the battle was, victory or defeat from the viewer's side,
 * the attacker's name, a colour tint on the listed widgets and a castle icon.
 */
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleLogItem : MonoBehaviour
{
	public UISprite StatusIcon;

	public UILabel StatusName;

	public UILabel AttackTime;

	public UILabel AttackerName;

	public Color VictoryColour;

	public Color DefeatColour;

	public UIWidget[] RecolouredWidgets;

	public BooleanSwitcher VictorySwitch;

	public void Populate(BattleResultTO battleResult, bool attackLog)
	{
		DateTime dateTime = DateUtils.UnixTimeStampToDateTime((long)battleResult.timestamp);
		UILabel attackTime = AttackTime;
		string tag = "battle-log-time-ago";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("Time", DateUtils.CreateShortTimeSpanString(ServerTime.Instance.GetCurrentTime() - dateTime, string.Empty));
		PopulateUtil.Populate(attackTime, Lang.Tran(tag, dictionary, "[Time] ago"));
		// True when the viewer lost. An attack the attacker won gives true ^ true = false, a
		// victory. A defence the attacker won gives false ^ true = true, a defeat.
		bool viewerLost = attackLog ^ battleResult.attackerWon;
		PopulateUtil.Populate(StatusName, (!viewerLost) ? Lang.Tran("battle-log-victory", "VICTORY!") : Lang.Tran("battle-log-defeat", "DEFEAT"));
		PopulateUtil.Populate(AttackerName, battleResult.attackerName);
		if (VictorySwitch)
		{
			VictorySwitch.SetSwitch(!viewerLost);
		}
		UIWidget[] recolouredWidgets = RecolouredWidgets;
		foreach (UIWidget widget in recolouredWidgets)
		{
			widget.color = ((!viewerLost) ? VictoryColour : DefeatColour);
		}
		if (StatusIcon)
		{
			// The icon depends only on attackerWon, not on which side the viewer was on.
			StatusIcon.spriteName = ((!battleResult.attackerWon) ? "PVP_Castle_ready" : "PVP_Castle_defeated");
		}
	}
}
