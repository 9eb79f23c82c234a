using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Runs the chest opening on the space bridge: the chest warms up, the reward is revealed (a
/// troop's model, or the reward's icon) and the sequence ends, raising OnSequenceFinished. A troop
/// the player already had before is a duplicate.
/// </summary>
public class SpaceBridgeDirector : MonoBehaviour
{
	public const string DUPLICATE_ITEM = "spacebridge_duplicate_item";
	private const string WARMUP_SFX = "spacebridge_warmup";
	private const string REVEAL_SFX = "spacebridge_reveal";
	private const float WarmupSeconds = 0.5f;
	private const float RevealSeconds = 1f;

	public event Action OnSequenceFinished;

	public bool IsRunning { get; private set; }

	private SpaceBridgeView view;
	private GameObject rewardObject;
	private bool wasDupe;
	private readonly HashSet<string> ownedTroopPaths = new HashSet<string>();

	public void Setup(SpaceBridgeView view)
	{
		this.view = view;
		RememberOwnedTroops();
	}

	/// <summary>
	/// The bridge powers up while the chest's contents are on their way; the reveal starts with
	/// StartSequence once they arrive.
	/// </summary>
	public void WarmupSequence()
	{
		Sound.PostEvent(WARMUP_SFX);
	}

	/// <summary>
	/// Reveals the reward; false when there is nothing to reveal.
	/// </summary>
	public bool StartSequence(BaseReward reward, int displayStars)
	{
		if (reward == null)
		{
			IsRunning = false;
			return false;
		}
		TroopUnlockReward troopUnlock = reward as TroopUnlockReward;
		wasDupe = troopUnlock != null && ownedTroopPaths.Contains(troopUnlock.troopUpgradePath_id);
		IsRunning = true;
		StartCoroutine(Sequence(reward));
		return true;
	}

	public bool WasDupe()
	{
		return wasDupe;
	}

	public void RemoveReward(bool animated)
	{
		if (rewardObject)
		{
			Destroy(rewardObject);
		}
		rewardObject = null;
	}

	public void ResetCamera()
	{
		if (view)
		{
			view.Offset = Vector3.zero;
		}
	}

	private IEnumerator Sequence(BaseReward reward)
	{
		yield return new WaitForSeconds(WarmupSeconds);
		ShowReward(reward);
		Sound.PostEvent(REVEAL_SFX);
		yield return new WaitForSeconds(RevealSeconds);
		RememberOwnedTroops();
		IsRunning = false;
		if (OnSequenceFinished != null)
		{
			OnSequenceFinished();
		}
	}

	private void ShowReward(BaseReward reward)
	{
		RemoveReward(false);
		Transform anchor = view && view.RewardAnchor ? view.RewardAnchor : transform;
		TroopUnlockReward troopUnlock = reward as TroopUnlockReward;
		UnityAsset asset = null;
		if (troopUnlock != null && troopUnlock.troopUpgradePath != null)
		{
			asset = TroopUtils.GetUiPrefabAsset(troopUnlock.troopUpgradePath.GetTroopLevel(1));
		}
		if (asset != null)
		{
			rewardObject = ResourceLoader.Instance.LoadInto(anchor, asset, Vector3.zero);
		}
		if (!rewardObject)
		{
			rewardObject = new GameObject(reward.GetType().Name);
			rewardObject.transform.parent = anchor;
		}
	}

	private void RememberOwnedTroops()
	{
		ownedTroopPaths.Clear();
		if (Session.HasProfile)
		{
			foreach (TroopTemplate troop in Session.Instance.Profile.Troops.GetTroopsUnlocked())
			{
				ownedTroopPaths.Add(troop.troopUpgradePath_id);
			}
		}
	}
}
