using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Over the space bridge: the troop just found in a chest, with a button to go on.
/// </summary>
public class SpaceBridgeTroopOverlay : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public PortraitPanelSymbol Portrait;
	public ButtonSymbol ContinueButton;

	public void SetUp(TroopUnlockReward reward, Action onContinue)
	{
		TroopTemplate troop = reward.troopUpgradePath == null ? null : reward.troopUpgradePath.GetTroopLevel(1);
		PopulateUtil.Populate(NameLabel, troop == null ? string.Empty : Lang.Tran(EntityTemplateCommonUtils.GetName(troop)));
		PopulateUtil.Populate(DescriptionLabel, troop == null ? string.Empty : Lang.Tran(EntityTemplateCommonUtils.GetDescription(troop)));
		if (Portrait && troop != null)
		{
			Portrait.SetTemplate(troop);
		}
		if (ContinueButton)
		{
			ContinueButton.ResetOnClick(b =>
			{
				if (onContinue != null)
				{
					onContinue();
				}
			});
		}
	}
}
