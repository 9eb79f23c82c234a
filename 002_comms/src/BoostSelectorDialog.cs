/*
 * Show stores the selection callback on the new dialog. Start then fills the grid from the primary
 * world's attacker boosts and wires each tile's button to Choose. With no primary world or no
 * attacker state, the grid stays empty.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The battle boosts the player may use in this battle; choosing one hands it to the caller.
/// </summary>
public class BoostSelectorDialog : BaseDialog
{
	private const string PrefabId = "UI/BoostSelectorDialog";

	public SAPooledUITable Grid;
	public PortraitPanelSymbol BoostPrefab;

	private Action<BattleBoost> onSelected;

	public static BoostSelectorDialog Show(Action<BattleBoost> onSelected)
	{
		BoostSelectorDialog dialog = RootUI.AddDialogPrefab<BoostSelectorDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.onSelected = onSelected;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		TileWorld world = TileWorld.Primary;
		if (Grid && BoostPrefab && world != null && world.AttackerState != null)
		{
			Grid.Populate(BoostPrefab, world.AttackerState.GetAvailableBoosts(), (tile, owned) =>
			{
				tile.SetTemplate(owned.boost);
				ButtonSymbol button = tile.GetComponent<ButtonSymbol>();
				if (button)
				{
					button.ResetOnClick(b => Choose(owned.boost));
				}
			});
		}
	}

	private void Choose(BattleBoost boost)
	{
		// Closing comes first, so the callback runs with the dialog already closed.
		Close();
		if (onSelected != null)
		{
			onSelected(boost);
		}
	}
}
