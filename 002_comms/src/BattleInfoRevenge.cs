/*
 * Revenge panel for a battle. Populate only sets the cost display to zero and does not store the
 * result. A click opens a dialog whose single choice closes it.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoRevenge : BaseBattleLogInfo
{
	public ButtonSymbol Button;

	public ResourceAmountSymbol Cost;

	public override void Populate(BattleResultTO result, bool isAttack)
	{
		if (Cost)
		{
			Cost.SetAmount(0, false);
		}
	}

	public void RevengeClicked()
	{
		BasicDialog dialog = null;
		string headline = "Best served up cold, or not at all in this case";
		Dictionary<string, Action> dictionary = new Dictionary<string, Action>();
		dictionary.Add("I guess not", delegate
		{
			// The lambda captures the dialog variable, so it sees the dialog that Show returns
			// below.
			dialog.Close();
		});
		dialog = BasicDialog.Show(headline, dictionary);
	}
}
