/*
 * Shows a troop upgrade. ShowForTroop loads the prefab, adds it and stores the troop, and Start
 * then sets the description, adds a details panel and fills stat bars compared with the previous
 * level. A null troop leaves all of that undone, and a failed load returns null.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class UpgradedTroopDialog : BaseDialog
{
	[SerializeField]
	private TroopDetailPanel detailsPrefab;
	[SerializeField]
	private GameObject detailsHolder;
	[SerializeField]
	private List<SimpleStatBarSymbol> statBars;
	private TroopDetailPanel detailsPanel;
	private TroopTemplate troop;
	protected override void Start()
	{
		base.Start();
		if (this.troop != null)
		{
			if (Dialog)
			{
				Dialog.Desc = Lang.Tran("upgrade-troopupgraded-lvl", new Dictionary<string, string>
				{
					{
						"name",
						EntityConfigUtils.GetName(this.troop, null).ToUpper()
					},
					{
						"level",
						StringUtils.AddCommasToNumber(this.troop.level)
					}
				}, "[name] UPGRADED TO LEVEL [level]");
			}
			if (this.detailsPrefab)
			{
				// The details panel goes under detailsHolder when one is set, else under this
				// dialog itself, with texts and upgrade buttons hidden.
				GameObject go = this.detailsHolder ? this.detailsHolder : base.gameObject;
				this.detailsPanel = NGUITools.AddChild(go, this.detailsPrefab.gameObject).GetComponent<TroopDetailPanel>();
				this.detailsPanel.ShowTexts = false;
				this.detailsPanel.SetTemplate(this.troop, null, -1, false);
				this.detailsPanel.ShowUpgradeButtons(false);
			}
			// The troop on the same upgrade path one level lower serves as the starting point of
			// the stat bars.
			TroopTemplate template = EntityConfigUtils.FindTroopByPathAndLevel(this.troop.troopUpgradePath, this.troop.level - 1, false);
			SimpleStatBarSymbol.PopulateUpgradeStats(this.statBars, template, null, true);
		}
	}
	public static UpgradedTroopDialog ShowForTroop(TroopTemplate troop)
	{
		UnityEngine.Object @object = ResourceLoader.Instance.Load(Config.UIConfig.troopUpgradedDialog);
		if (@object != null)
		{
			UpgradedTroopDialog upgradedTroopDialog = RootUI.AddDialogPrefab<UpgradedTroopDialog>(@object);
			upgradedTroopDialog.troop = troop;
			return upgradedTroopDialog;
		}
		return null;
	}
}
