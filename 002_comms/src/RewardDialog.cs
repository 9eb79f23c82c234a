using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Shows rewards the player got, one cell each. Rewards are queued (in the profile's records) and
/// shown one collection at a time when nothing blocks; a reward still to be claimed is claimed by
/// the dialog's button.
/// </summary>
public class RewardDialog : BaseDialog
{
	private const string PrefabId = "UI/RewardDialog";

	/// <summary>
	/// Rewards shown together: where they came from, and the reward record to claim when they are
	/// not applied yet.
	/// </summary>
	public class RewardDialogCollection
	{
		public List<BaseReward> Rewards = new List<BaseReward>();
		public string SourceId;
		public RewardSourceType SourceType;
		public RewardTO ToClaim;
	}

	public SAPooledUITable Grid;
	public RewardInfo RewardPrefab;
	public ButtonSymbol ClaimButton;

	private RewardDialogCollection collection;

	/// <summary>
	/// Queues a reward record to show and claim.
	/// </summary>
	public static void Enqueue(RewardTO reward)
	{
		RewardDialogCollection collection = new RewardDialogCollection { ToClaim = reward, SourceId = reward.id };
		collection.Rewards.Add(reward.rewardTemplate);
		Enqueue(collection, true);
	}

	/// <summary>
	/// Queues rewards already applied, to show; they wait for the HUD unless queueOnCanvas is off
	/// (then they show once no dialog blocks).
	/// </summary>
	public static void EnqueueNoClaim(IEnumerable<BaseReward> rewards, string sourceId, RewardSourceType sourceType, bool queueOnCanvas = true)
	{
		RewardDialogCollection collection = new RewardDialogCollection { SourceId = sourceId, SourceType = sourceType };
		collection.Rewards.AddRange(rewards);
		if (collection.Rewards.Count > 0)
		{
			Enqueue(collection, queueOnCanvas);
		}
	}

	public static RewardDialog Show(RewardTO reward)
	{
		RewardDialogCollection collection = new RewardDialogCollection { ToClaim = reward, SourceId = reward.id };
		collection.Rewards.Add(reward.rewardTemplate);
		return Show(collection);
	}

	private static void Enqueue(RewardDialogCollection collection, bool queueOnCanvas)
	{
		Session.Instance.Profile.Records.QueuedRewards.Add(collection);
		if (queueOnCanvas)
		{
			Session.Instance.Queues.QueueCanvas(hud => ShowNextQueued(), "RewardDialog");
		}
		else
		{
			Session.Instance.Queues.QueueNonBattle(ShowNextQueued, "RewardDialog");
		}
	}

	private static void ShowNextQueued()
	{
		List<RewardDialogCollection> queued = Session.Instance.Profile.Records.QueuedRewards;
		if (queued.Count > 0)
		{
			RewardDialogCollection next = queued[0];
			queued.RemoveAt(0);
			Show(next);
		}
	}

	private static RewardDialog Show(RewardDialogCollection collection)
	{
		RewardDialog dialog = RootUI.AddDialogPrefab<RewardDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.collection = collection;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		if (Dialog)
		{
			Dialog.Title = Lang.Tran("reward-title", "Rewards");
		}
		if (Grid && RewardPrefab)
		{
			Grid.Populate(RewardPrefab, collection.Rewards, (cell, reward) => cell.Setup(reward, RewardCount(reward)));
		}
		if (ClaimButton)
		{
			ClaimButton.SetText(collection.ToClaim == null ? Lang.Tran("button-ok", "OK") : Lang.Tran("button-claim", "Claim"));
			ClaimButton.ResetOnClick(b => ClaimClicked());
		}
	}

	public void ClaimClicked()
	{
		if (collection.ToClaim != null && !collection.ToClaim.claimed)
		{
			comms.ClaimRewardCommand.CreateAndEnqueue(Session.Instance.Profile, collection.ToClaim);
		}
		Close();
	}

	private static int RewardCount(BaseReward reward)
	{
		ChestReward chest = reward as ChestReward;
		return chest != null && chest.quantity > 0 ? chest.quantity : 1;
	}
}
