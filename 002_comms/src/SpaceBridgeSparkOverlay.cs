using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Over the space bridge: a troop found again, which turns into spark; a button goes on.
/// </summary>
public class SpaceBridgeSparkOverlay : MonoBehaviour
{
	public UILabel SparkLabel;
	public ButtonSymbol ContinueButton;

	public void SetUp(TroopUnlockReward reward, Action onContinue)
	{
		int spark = reward.troopUpgradePath == null ? 0 : reward.troopUpgradePath.GetDuplicateSparkAmount();
		PopulateUtil.Populate(SparkLabel, "+" + StringUtils.AddCommasToNumber(spark));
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
