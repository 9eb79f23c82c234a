using UnityEngine;

/// <summary>
/// The help screen: one cell per FAQ category of the config; a cell opens its category.
/// </summary>
public class ContactUsDialog : BaseDialog
{
	private const string PrefabId = "UI/ContactUsDialog";

	public SAPooledUITable Table;
	public ContactUsItem ItemPrefab;

	public static ContactUsDialog Show()
	{
		return RootUI.AddDialogPrefab<ContactUsDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
	}

	protected override void Start()
	{
		base.Start();
		if (Table && ItemPrefab)
		{
			Table.Populate(ItemPrefab, Config.Shared.faqCategories, (cell, category) => cell.Populate(category));
		}
	}
}
