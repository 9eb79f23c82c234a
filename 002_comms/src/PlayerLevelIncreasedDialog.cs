/*
 * Opens and fills the player level-up dialog. ShowLevelIncrease loads the prefab, adds it to the
 * root UI and calls Setup with both levels; if either level is missing, it invalidates the session
 * context and opens nothing. Setup writes the header texts, hooks the claim button to close the
 * dialog, and shows up to two level-up rewards. When a blueprint factory unlocks at the new level,
 * Setup also shows it in the unlock panel. The level-up sound plays each time the dialog is
 * enabled.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerLevelIncreasedDialog : BasicDialog
{
	[SerializeField]
	protected UILabel titleLabel;
	[SerializeField]
	protected UILabel subTitleLabel;
	[SerializeField]
	protected UILabel numberLabel;
	[SerializeField]
	private ButtonSymbol claimButton;
	[SerializeField]
	private PortraitPanelSymbol unlockPanel;
	[SerializeField]
	private PortraitPanelSymbol prizePanel1;
	[SerializeField]
	private PortraitPanelSymbol prizePanel2;
	[SerializeField]
	private GameObject prizeContainer;
	/// <summary>
	/// The new level, kept by Setup for the subtitle text.
	/// </summary>
	private PlayerLevel thisLevel;
	public static PlayerLevelIncreasedDialog ShowLevelIncrease(PlayerLevel oldLevel, PlayerLevel newLevel)
	{
		if (oldLevel != null && newLevel != null)
		{
			GameObject prefab = (GameObject)ResourceLoader.Instance.Load(Config.Shared.uiConfig.playerLevelUpDialog);
			PlayerLevelIncreasedDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<PlayerLevelIncreasedDialog>();
			dialog.Setup(oldLevel, newLevel);
			return dialog;
		}
		Session.Instance.Context.InvalidateContext();
		return null;
	}
	public void Setup(PlayerLevel oldLevel, PlayerLevel newLevel)
	{
		this.thisLevel = newLevel;
		if (this.titleLabel != null)
		{
			this.titleLabel.text = Lang.Tran("playerlevelup-dialog-header", "Player Level Up!");
		}
		if (this.subTitleLabel != null)
		{
			this.subTitleLabel.text = Lang.Tran("playerlevelup-dialog-subtitle", new Dictionary<string, string>
			{
				{
					"level",
					this.thisLevel.level.ToString().ToUpper()
				}
			}, "YOU ARE NOW LEVEL [level]!");
		}
		if (this.numberLabel != null)
		{
			this.numberLabel.text = string.Empty + newLevel.level;
		}
		if (this.claimButton != null)
		{
			this.claimButton.OnClick += delegate(ButtonSymbol b)
			{
				this.ClaimLevel();
			};
		}
		// Rewards beyond the second are not shown; with one reward the second panel is hidden, and
		// with none the whole prize container is hidden.
		if (newLevel.levelupRewards.Length > 0)
		{
			if (this.prizeContainer != null)
			{
				this.prizeContainer.SetActive(true);
			}
			if (this.prizePanel1 != null)
			{
				this.prizePanel1.gameObject.SetActive(true);
				this.prizePanel1.SetTemplate(newLevel.levelupRewards[0], 1, true);
			}
			if (newLevel.levelupRewards.Length > 1)
			{
				this.prizePanel2.gameObject.SetActive(true);
				this.prizePanel2.SetTemplate(newLevel.levelupRewards[1], 1, true);
			}
			else
			{
				this.prizePanel2.gameObject.SetActive(false);
			}
		}
		else if (this.prizeContainer != null)
		{
			this.prizeContainer.SetActive(false);
		}
		// Picks the first blueprint factory whose player-level requirement equals the new level
		// exactly, e.g. a minPlayerLevel of 5 matches only on reaching level 5, so a factory
		// appears only on the level that unlocks it.
		BuildingTemplate buildingTemplate = null;
		BuildingTemplate[] buildings = Config.Shared.buildings;
		for (int i = 0; i < buildings.Length; i++)
		{
			BuildingTemplate candidate = buildings[i];
			if (candidate.type == BuildingType.BlueprintFactory && candidate.requirement != null && candidate.requirement is PlayerLevelRequirement)
			{
				PlayerLevelRequirement playerLevelRequirement = candidate.requirement as PlayerLevelRequirement;
				if (playerLevelRequirement.minPlayerLevel == newLevel.level)
				{
					buildingTemplate = candidate;
					break;
				}
			}
		}
		if (buildingTemplate != null)
		{
			if (this.unlockPanel != null)
			{
				this.unlockPanel.gameObject.SetActive(true);
				this.unlockPanel.SetTemplate(buildingTemplate, 1, false, false);
			}
		}
		else if (this.unlockPanel != null)
		{
			this.unlockPanel.gameObject.SetActive(false);
		}
	}
	private void OnEnable()
	{
		Sound.PostEvent(TroopUtils.LEVEL_UP_SFX, null, false);
	}
	private void ClaimLevel()
	{
		this.Close();
	}
}
