using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Asks before a battle is started: its cost, and whether to go.
/// </summary>
public class BattleConfirmDialog : BaseDialog
{
	public ResourceAmountSymbol Cost;

	private Action<bool> onAnswer;

	public static BattleConfirmDialog Show(BattleConfirmDialog prefab, Resource cost, Action<bool> onAnswer)
	{
		BattleConfirmDialog dialog = RootUI.AddDialogPrefab<BattleConfirmDialog>(prefab.gameObject);
		if (dialog)
		{
			dialog.onAnswer = onAnswer;
			if (dialog.Cost)
			{
				dialog.Cost.gameObject.SetActive(cost != null);
				if (cost != null)
				{
					dialog.Cost.SetCost(cost);
				}
			}
		}
		return dialog;
	}

	public void ConfirmClicked()
	{
		Answer(true);
	}

	protected override void CloseClicked()
	{
		Answer(false);
	}

	private void Answer(bool confirmed)
	{
		Action<bool> answer = onAnswer;
		onAnswer = null;
		Close();
		if (answer != null)
		{
			answer(confirmed);
		}
	}
}
