/*
 * Shows how long a troop still needs to return and lets the player pay hard currency to skip the
 * wait. The cost is derived from the remaining time. Update reads that time every frame to refresh
 * the label, and closes the dialog once it reaches zero.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A troop still on its way back from a battle: the time left, and premium currency to bring it
/// back at once.
/// </summary>
public class SkipTroopReturnTimeDialog : BaseDialog
{
	private const string PrefabId = "UI/SkipTroopReturnTimeDialog";

	public UILabel TimeLabel;
	public ResourceAmountSymbol Cost;

	private TroopTemplate troop;

	public static SkipTroopReturnTimeDialog Show(TroopTemplate troop)
	{
		SkipTroopReturnTimeDialog dialog = RootUI.AddDialogPrefab<SkipTroopReturnTimeDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			// Set before Unity calls Start, which needs troop for the title and the cost.
			dialog.troop = troop;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		if (Dialog)
		{
			Dialog.Title = Lang.Tran(EntityConfigUtils.GetName(troop));
		}
		if (Cost)
		{
			Cost.SetCost(GetCost());
		}
	}

	protected override void Update()
	{
		base.Update();
		TimeSpan left = TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);
		PopulateUtil.Populate(TimeLabel, DateUtils.CreateFriendlyTimeSpanString(left, string.Empty, true));
		if (left <= TimeSpan.Zero)
		{
			Close();
		}
	}

	public void SkipClicked()
	{
		// The time left and the cost are read at the click, not taken from Start. Only a
		// successful Requirements.Act enqueues the command.
		TimeSpan left = TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath);
		Resource cost = GetCost();
		Requirements.Act(cost, result =>
		{
			if (result.Success)
			{
				comms.PayToSkipTroopReturnTimeCommand.CreateAndEnqueue(troop.id, cost, (long)left.TotalMilliseconds);
				Close();
			}
		});
	}

	private Resource GetCost()
	{
		return ConfigUtils.CreateResource(ResourceType.HARD_CURRENCY, TimeCost.GetCostForReturnTime(TroopReturnTimeUtil.TimeRemainingForTroop(troop.troopUpgradePath)));
	}
}
