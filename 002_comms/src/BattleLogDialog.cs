/*
 * Modal battle log of the player's recent attacks or defences, one tab for each, with a detail
 * pane for the chosen entry. Show can preset the defence tab before Start runs. Start pauses any
 * primary tile world until OnDestroy. Each tab change rebuilds the list through Refresh and
 * Populate, and the rows send their clicks to SetSelected.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleLogDialog : BaseDialog
{
	public SAPooledUITable Grid;

	public UILabel noRecentAttacks;

	public BattleLogItem LogItemPrefab;

	public BattleLogDetail Detail;

	public BooleanSwitcher BattleLogPanel;

	public SATabbedUI Tabs;

	private int initialTabIndex;

	private bool showAttacks;

	private ButtonSymbol previousLogItemClicked;

	public static void Show(bool startWithDefence = false)
	{
		GameObject original = ResourceLoader.Instance.LoadWithFallback((GameConfig config) => config.uiConfig.battleLogDialog) as GameObject;
		BattleLogDialog battleLogDialog = RootUI.AddDialogPrefab<BattleLogDialog>(original);
		if (battleLogDialog && startWithDefence)
		{
			battleLogDialog.initialTabIndex = 1;
		}
	}

	protected override string GetTrackingAppFunnelPage()
	{
		return "battle_log";
	}

	protected override void Start()
	{
		base.Start();
		if (TileWorld.Primary != null)
		{
			TileWorld.Primary.Paused = true;
		}
		if (Tabs)
		{
			// The handler is subscribed before SetActiveTab so that a change event for the first
			// tab reaches HandleTabChanged. Without tabs, showAttacks stays false and defences
			// load.
			Tabs.TabChanged += HandleTabChanged;
			Tabs.SetActiveTab(initialTabIndex);
		}
		else
		{
			Refresh();
		}
		RoosterUtils.SetRoosterToCurrentTime(RoosterType.LogViewTime);
	}

	private void HandleTabChanged(int tabIndex)
	{
		showAttacks = (tabIndex == 0);
		Refresh();
	}

	private void Refresh()
	{
		UserProfile profile = Session.Instance.Profile;
		List<BattleResultTO> battles = (!showAttacks) ? profile.Records.RecentDefences : profile.Records.RecentAttacks;
		// Keeps only entries with a non-empty replay that are neither simulated nor campaign
		// battles. FindAll returns a new list, so the sort does not touch the profile's own lists.
		battles = battles.FindAll((BattleResultTO b) => (b.replay != null && b.replay.inputs != null && b.replay.inputs.Length > 0 && b.type != BattleType.SIMULATED && string.IsNullOrEmpty(b.campaignId)));
		// Sorts newest first: left 100 and right 200 give 100, so left sorts after right.
		battles.Sort((BattleResultTO left, BattleResultTO right) => (int)(right.timestamp - left.timestamp));
		Populate(battles);
	}

	public void SetSelected(BattleResultTO result, BattleLogItem ui)
	{
		if (Detail)
		{
			Detail.Populate(result, showAttacks);
		}
		// Disabling the chosen row's button marks it as selected. The previously selected button
		// is enabled again first.
		if (previousLogItemClicked)
		{
			previousLogItemClicked.Enabled = true;
		}
		ButtonSymbol itemButton = ui.GetComponent<ButtonSymbol>();
		if (itemButton)
		{
			itemButton.Enabled = false;
		}
		previousLogItemClicked = itemButton;
	}

	public void Populate(List<BattleResultTO> battles)
	{
		bool hasBattles = battles != null && battles.Count > 0;
		BattleLogPanel.SetSwitch(hasBattles);
		if (previousLogItemClicked)
		{
			previousLogItemClicked.Enabled = true;
			previousLogItemClicked = null;
		}
		if (hasBattles)
		{
			Grid.Populate(LogItemPrefab, battles, delegate(BattleLogItem ui, BattleResultTO battleResult)
			{
				NGUITools.SetActive(ui.gameObject, true);
				ui.Populate(battleResult, showAttacks);
				ButtonSymbol buttonSymbol = ui.GetComponent<ButtonSymbol>();
				// Pooled rows are reused, so old click handlers are cleared before this battle's
				// handler is added.
				buttonSymbol.ResetOnClick(null);
				buttonSymbol.OnClick += delegate
				{
					SetSelected(battleResult, ui);
				};
				// While nothing is selected, the first row filled becomes the selection, so the
				// detail pane shows it.
				if (previousLogItemClicked == null)
				{
					SetSelected(battleResult, ui);
				}
			});
		}
	}

	private void OnDestroy()
	{
		if (TileWorld.Primary != null)
		{
			TileWorld.Primary.Paused = false;
		}
	}
}
