/*
 * StartCoroutine builds the command from the chest, cost, item id and time-limited chest id,
 * queues it on the session's network and shows SpaceBridgeDialog one frame later. Execute fills
 * the request's buyChest part and, in the same call, applies the purchase to the local profile. It
 * spends the cost, adds each bought chest to the inventory and records a scheduled item purchase.
 */
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Buys a shop chest: the price is paid and the chest goes into the inventory, then the space
	/// bridge opens to open it.
	/// </summary>
	public class BuyChestCommand : WolfServiceCommand
	{
		private ShopChestItem chest;
		private Resource cost;
		private string itemId;
		private string timeLimitedChestId;

		public static Coroutine StartCoroutine(ShopChestItem chest, Resource cost, string itemId, string timeLimitedChestId)
		{
			var command = new BuyChestCommand();
			command.chest = chest;
			command.cost = cost;
			command.itemId = itemId;
			command.timeLimitedChestId = timeLimitedChestId;
			return Session.Instance.StartCoroutine(command.BuyCoroutine());
		}

		private IEnumerator BuyCoroutine()
		{
			Session.Instance.Network.Enqueue(this);
			// yield return null waits one frame, so the command is enqueued before the dialog
			// opens.
			yield return null;
			SpaceBridgeDialog.Show();
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.buyChest = new ReqBuyChest
			{
				shopChestId = chest.id,
				shopItemId = itemId,
				timeLimitedChestId = timeLimitedChestId,
				cost = cost
			};
			UserProfile profile = Session.Instance.Profile;
			profile.Resources.Spend(cost);
			// With an empty chestIds array the single clientChest_id is used, so a chest with ids
			// {a, b} adds two ChestRewards of quantity 1, and one with no ids adds one.
			foreach (string chestId in chest.chestIds.Length > 0 ? chest.chestIds : new[] { chest.clientChest_id })
			{
				ChestReward bought = new ChestReward { chestId_id = chestId, quantity = 1 };
				bought.SetRoot(Config.Root);
				profile.Inventory.add(bought);
			}
			// Only a non-empty itemId records a purchase, stamped with the current server time.
			if (!string.IsNullOrEmpty(itemId))
			{
				profile.ScheduledItems.PurchaseItem(itemId, ServerTime.Instance.GetCurrentTimeLong());
			}
		}
	}
}
