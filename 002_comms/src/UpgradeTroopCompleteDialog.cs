using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The research lab's troop upgrade done: the troop at its new level with its stats; from the lab,
/// a button opens the troop's info.
/// </summary>
public class UpgradeTroopCompleteDialog : BaseDialog
{
	private const string PrefabId = "UI/UpgradeTroopCompleteDialog";

	public PortraitPanelSymbol Portrait;
	public UILabel LevelLabel;
	public ButtonSymbol InfoButton;

	private TroopTemplate troop;
	private bool fromLab;

	public static UpgradeTroopCompleteDialog Show(TroopTemplate troop, bool fromLab)
	{
		UpgradeTroopCompleteDialog dialog = RootUI.AddDialogPrefab<UpgradeTroopCompleteDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.troop = troop;
			dialog.fromLab = fromLab;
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
		if (Portrait)
		{
			Portrait.SetTemplate(troop);
		}
		PopulateUtil.Populate(LevelLabel, Lang.Tran("upgrade-troopupgraded-lvl", "level", troop.level.ToString(), "Level [level]"));
		if (InfoButton)
		{
			InfoButton.gameObject.SetActive(fromLab);
			InfoButton.ResetOnClick(b =>
			{
				Close();
				TroopInfoDialog.Show(troop);
			});
		}
	}
}
