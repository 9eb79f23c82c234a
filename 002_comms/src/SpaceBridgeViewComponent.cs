using UnityEngine;

/// <summary>
/// Shows the ready effect on the bridge only while the profile holds at least one supply drop, and
/// puts the bridge's overlay (what waits there) over it.
/// </summary>
public class SpaceBridgeViewComponent : ViewComponent
{
	private GameObject roosterVfx;

	private void Awake()
	{
		if (Config.UIConfig.spaceBridgeReadyPrefab != null)
		{
			roosterVfx = (GameObject.Instantiate(ResourceLoader.Instance.Load(Config.UIConfig.spaceBridgeReadyPrefab)) as GameObject);
			if (roosterVfx != null)
			{
				roosterVfx.transform.SetParent(base.transform, false);
				roosterVfx.transform.localPosition = Vector3.zero;
				roosterVfx.transform.localRotation = Quaternion.identity;
				roosterVfx.transform.localScale = Vector3.one;
			}
			// Refresh runs only when the prefab is configured, but it still runs when the
			// instantiate cast fails.
			Refresh();
		}
	}

	public override void OnInit()
	{
		base.OnInit();
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Inventory.InventoryChanged += Refresh;
		}
		SpaceBridgeOverlay.Create(Entity);
	}

	public override void OnRelease()
	{
		base.OnRelease();
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Inventory.InventoryChanged -= Refresh;
		}
	}

	private void Refresh()
	{
		com.torvinex.wolf.model.InventoryItemTO[] supplyDrops = Session.Instance.InitUserProfile().Inventory.GetSupplyDrops();
		if (roosterVfx != null)
		{
			roosterVfx.SetActive(supplyDrops.Length > 0);
		}
	}
}
