/*
 * Show refuses a null chest and otherwise stores it on the new dialog; Start builds the view from
 * it. The title and description come from the faction overrides when those hold non-empty text,
 * and from the chest otherwise; both go through Lang.Tran as keys. The portrait shows a reward of
 * one chest, and the grid shows the level 1 troop of each promoted upgrade path.
 */
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// What a chest may hold: its name and description (the faction's own when it has them) and the
/// troops it promotes.
/// </summary>
public class CrystalContentsDialog : BaseDialog
{
	private const string PrefabId = "UI/CrystalContentsDialog";

	public UILabel DescriptionLabel;
	public PortraitPanelSymbol Portrait;
	public SAPooledUITable Grid;
	public TroopSelectorGridItem TroopPrefab;

	private ClientChestTemplate chest;

	public static CrystalContentsDialog Show(ClientChestTemplate chest)
	{
		if (chest == null)
		{
			return null;
		}
		CrystalContentsDialog dialog = RootUI.AddDialogPrefab<CrystalContentsDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.chest = chest;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		ChestFactionOverrides overrides = FactionUtils.CreateChestDetailsForFaction(chest);
		// Name and description fall back separately, so an override can replace one and keep the
		// other.
		string chestName = overrides != null && !string.IsNullOrEmpty(overrides.name) ? overrides.name : chest.name;
		string description = overrides != null && !string.IsNullOrEmpty(overrides.descr) ? overrides.descr : chest.descr;
		if (Dialog)
		{
			Dialog.Title = Lang.Tran(chestName);
		}
		PopulateUtil.Activate(DescriptionLabel, Lang.Tran(description));
		if (Portrait)
		{
			// A reward of one of this chest is built so the portrait can use its reward display;
			// SetRoot ties it to Config.Root before it is shown.
			ChestReward reward = new ChestReward { chestId_id = chest.id, quantity = 1 };
			reward.SetRoot(Config.Root);
			Portrait.SetTemplate(reward, 1, false);
		}
		if (Grid && TroopPrefab)
		{
			Grid.Populate(TroopPrefab, chest.promotedTroopUpgradePaths_ids, (cell, pathId) =>
			{
				TroopUpgradePath path = Config.Shared.GetTroopUpgradePathById(pathId);
				// A path id missing from the config still gets a cell, set up with null, instead
				// of being skipped.
				cell.Setup(path == null ? null : path.GetTroopLevel(1), null, new TroopSelectorGridItemParameters());
			});
		}
	}
}
