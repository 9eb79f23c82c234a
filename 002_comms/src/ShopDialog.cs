using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The shop: a tile for each shop category of the config; a tile opens its category's list on top,
/// as a sub-dialog that closes with the shop.
/// </summary>
public class ShopDialog : BaseDialog
{
	private const string PrefabId = "UI/ShopDialog";

	public SAPooledUITable Grid;
	public PortraitPanelSymbol CategoryPrefab;
	public ShopCategoryDialog CategoryDialogPrefab;

	public static ShopDialog Show()
	{
		return RootUI.AddDialogPrefab<ShopDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
	}

	public static ShopCategoryDialog ShowCategory(ShopCategory category)
	{
		ShopDialog shop = Show();
		return shop ? shop.OpenCategory(category) : null;
	}

	/// <summary>
	/// A store direction opens the shop on the category that sells its building.
	/// </summary>
	public static void RegisterActions(SessionActions actions)
	{
		actions.Handle<StoreDirectionAction>(direction =>
		{
			ShopCategory category = System.Array.Find(Config.Shared.shopCategories, c => System.Array.Exists(c.items, i => i.building_id == direction.building_id));
			if (category != null)
			{
				ShowCategory(category);
			}
			else
			{
				Show();
			}
		});
	}

	protected override void Start()
	{
		base.Start();
		if (Grid && CategoryPrefab)
		{
			Grid.Populate(CategoryPrefab, Config.Shared.shopCategories, (tile, category) =>
			{
				tile.SetTemplate(category);
				ButtonSymbol button = tile.GetComponent<ButtonSymbol>();
				if (button)
				{
					button.ResetOnClick(b => OpenCategory(category));
				}
			});
		}
	}

	public ShopCategoryDialog OpenCategory(ShopCategory category)
	{
		ShopCategoryDialog dialog = OpenSubDialog(CategoryDialogPrefab);
		if (dialog)
		{
			dialog.Setup(this, category);
		}
		return dialog;
	}
}
