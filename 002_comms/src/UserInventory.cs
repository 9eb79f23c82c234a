using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Rewards the player keeps for later (chests above all): each kind of reward with how many of it.
/// Consuming one applies it to the profile.
/// </summary>
public class UserInventory : PlayerComponent
{
	private readonly List<InventoryItemTO> items = new List<InventoryItemTO>();

	public event Action InventoryChanged;

	public override void PopulateFromTO(PlayerTO to)
	{
		items.Clear();
		if (to.inventory != null)
		{
			items.AddRange(to.inventory);
		}
		OnInventoryChanged();
	}

	public override void PopulateToTO(PlayerTO to)
	{
		to.inventory = items.ToArray();
	}

	public void add(BaseReward reward)
	{
		InventoryItemTO item = Find(reward);
		if (item == null)
		{
			item = new InventoryItemTO { reward = reward };
			items.Add(item);
		}
		item.count++;
		OnInventoryChanged();
	}

	/// <summary>
	/// Takes one of the reward out of the inventory and applies it; null when the inventory has
	/// none.
	/// </summary>
	public UserRecords.RewardResults? consume(BaseReward reward)
	{
		InventoryItemTO item = Find(reward);
		if (item == null)
		{
			Logger.WarnCh("inventory", "Nothing to consume for reward " + reward.GetType().Name);
			return null;
		}
		item.count--;
		if (item.count <= 0)
		{
			items.Remove(item);
		}
		UserRecords.RewardResults results = User.Records.ApplyReward(reward, this);
		OnInventoryChanged();
		return results;
	}

	/// <summary>
	/// The chests the player keeps.
	/// </summary>
	public InventoryItemTO[] GetSupplyDrops()
	{
		return items.FindAll(i => i.reward is ChestReward).ToArray();
	}

	public InventoryItemTO FindOwnedChest(ClientChestTemplate chest)
	{
		return chest == null ? null : items.Find(i => i.reward is ChestReward && ((ChestReward)i.reward).chestId_id == chest.id);
	}

	/// <summary>
	/// How many things wait in the inventory.
	/// </summary>
	public int GetRoosterCount()
	{
		int count = 0;
		foreach (InventoryItemTO item in items)
		{
			count += item.count;
		}
		return count;
	}

	private InventoryItemTO Find(BaseReward reward)
	{
		ChestReward chest = reward as ChestReward;
		if (chest != null)
		{
			return items.Find(i => i.reward is ChestReward && ((ChestReward)i.reward).chestId_id == chest.chestId_id);
		}
		return items.Find(i => i.reward != null && i.reward.GetType() == reward.GetType() && i.reward.ToBytes().AsSpan().SequenceEqual(reward.ToBytes()));
	}

	private void OnInventoryChanged()
	{
		if (InventoryChanged != null)
		{
			InventoryChanged();
		}
	}
}
