using UnityEngine;
using com.torvinex.wolf.model;

/// <summary>
/// What the player keeps in their inventory, one cell per kind of reward with its count. Opening
/// it marks the inventory as seen.
/// </summary>
public class InventoryDialog : BaseDialog
{
	private const string PrefabId = "UI/InventoryDialog";

	public SAPooledUITable Table;
	public RewardInfo ItemPrefab;
	public GameObject EmptyDisplay;

	public static InventoryDialog Show()
	{
		return RootUI.AddDialogPrefab<InventoryDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
	}

	protected override void Start()
	{
		base.Start();
		UserProfile profile = Session.Instance.Profile;
		profile.Inventory.InventoryChanged += Refresh;
		Refresh();
		RoosterUtils.SetRoosterToCurrentTime(RoosterType.InventoryViewTime);
	}

	void OnDestroy()
	{
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Inventory.InventoryChanged -= Refresh;
		}
	}

	private void Refresh()
	{
		InventoryItemTO[] items = Session.Instance.Profile.Inventory.GetSupplyDrops();
		GameObjectUtils.SetActiveIfExists(EmptyDisplay, items.Length == 0);
		if (Table && ItemPrefab)
		{
			Table.Populate(ItemPrefab, items, (cell, item) => cell.Setup(item.reward, item.count));
		}
	}
}
