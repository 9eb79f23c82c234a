using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The rewards a duplicate troop turned into (its duplicate rewards), shown over the space bridge;
/// closing it tells the caller.
/// </summary>
public class SpaceBridgeDuplicateRewardsOverlay : BaseDialog
{
	private const string PrefabId = "UI/SpaceBridgeDuplicateRewardsOverlay";

	public SAPooledUITable Grid;
	public RewardInfo RewardPrefab;

	private TroopUnlockReward reward;
	private Action onClosed;

	/// <summary>
	/// Null when the troop has no duplicate rewards to show.
	/// </summary>
	public static SpaceBridgeDuplicateRewardsOverlay Show(TroopUnlockReward reward, Action onClosed)
	{
		TroopUpgradePath path = reward.troopUpgradePath;
		if (path == null || path.duplicateRewards.Length == 0)
		{
			return null;
		}
		SpaceBridgeDuplicateRewardsOverlay overlay = RootUI.AddDialogPrefab<SpaceBridgeDuplicateRewardsOverlay>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (overlay)
		{
			overlay.reward = reward;
			overlay.onClosed = onClosed;
		}
		return overlay;
	}

	protected override void Start()
	{
		base.Start();
		if (Grid && RewardPrefab)
		{
			Grid.Populate(RewardPrefab, reward.troopUpgradePath.duplicateRewards, (cell, duplicate) => cell.Setup(duplicate, 1));
		}
	}

	public override void Close()
	{
		bool wasOpen = !IsClosed;
		base.Close();
		if (wasOpen && onClosed != null)
		{
			onClosed();
		}
	}
}
