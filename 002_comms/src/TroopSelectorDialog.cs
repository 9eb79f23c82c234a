using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A grid of the player's troops, strongest first. As the team screen a troop opens its info; to
/// fill a battle slot the chosen troop (or none, from the empty cell) goes to the caller and the
/// dialog closes.
/// </summary>
public class TroopSelectorDialog : BaseDialog
{
	private const string PrefabId = "UI/TroopSelectorDialog";

	private static TroopSelectorDialog cached;

	public SAPooledUITable Grid;
	public TroopSelectorGridItem ItemPrefab;
	public ButtonSymbol EmptyButton;
	public GameObject NoTroopsDisplay;

	private List<TroopTemplate> troops;
	private TroopTemplate current;
	private Action<TroopTemplate> onChosen;

	public static TroopSelectorDialog ShowTeamScreen()
	{
		TroopSelectorDialog dialog = Open();
		if (dialog)
		{
			dialog.troops = Session.Instance.Profile.Troops.GetTroopsUnlocked();
		}
		return dialog;
	}

	/// <summary>
	/// Offers the troops available for battle but for those already in the other slots.
	/// </summary>
	public static TroopSelectorDialog ShowForBattleTroopSelector(Action<TroopTemplate> onChosen, TroopTemplate current, List<TroopTemplate> otherTroops)
	{
		TroopSelectorDialog dialog = Open();
		if (dialog)
		{
			dialog.troops = Session.Instance.Profile.Troops.GetTroopsUnlocked().FindAll(t => otherTroops == null || !otherTroops.Contains(t));
			dialog.current = current;
			dialog.onChosen = onChosen;
		}
		return dialog;
	}

	/// <summary>
	/// An outpost's guard is picked in the outpost's own selector, among the troops free to guard
	/// it (the one guarding it now too).
	/// </summary>
	public static OutpostTroopSelectorDialog ShowForTroopOutpost(Action<TroopTemplate> onChosen, TroopTemplate current, TroopAssignableBuilding building)
	{
		return OutpostTroopSelectorDialog.Show(building, onChosen);
	}

	/// <summary>
	/// Closes the dialog kept from the last opening.
	/// </summary>
	public static void KillCachedDialog()
	{
		if (cached && !cached.IsClosed)
		{
			cached.Close();
		}
		cached = null;
	}

	private static TroopSelectorDialog Open()
	{
		KillCachedDialog();
		cached = RootUI.AddDialogPrefab<TroopSelectorDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		return cached;
	}

	protected override void Start()
	{
		base.Start();
		if (EmptyButton)
		{
			EmptyButton.gameObject.SetActive(onChosen != null);
			EmptyButton.OnClick += b => Choose(null);
		}
		UserProfile profile = Session.Instance.Profile;
		troops.Sort((a, b) => b.GetTroopPower(profile.Troops.GetTechniqueLevelForTemplate(b)) - a.GetTroopPower(profile.Troops.GetTechniqueLevelForTemplate(a)));
		GameObjectUtils.SetActiveIfExists(NoTroopsDisplay, troops.Count == 0);
		if (Grid && ItemPrefab)
		{
			Grid.Populate(ItemPrefab, troops, (cell, troop) => cell.Setup(troop, ItemClicked, new TroopSelectorGridItemParameters
			{
				Selected = troop == current,
				Unavailable = onChosen != null && !profile.Troops.IsAvailableForBattle(troop)
			}));
		}
	}

	private void ItemClicked(TroopSelectorGridItem item)
	{
		if (onChosen == null)
		{
			TroopInfoDialog.Show(item.Troop);
		}
		else
		{
			Choose(item.Troop);
		}
	}

	private void Choose(TroopTemplate troop)
	{
		Action<TroopTemplate> chosen = onChosen;
		Close();
		if (chosen != null)
		{
			chosen(troop);
		}
	}
}
