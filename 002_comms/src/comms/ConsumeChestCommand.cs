using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Opens a chest from the inventory: it leaves the inventory at once, and the rewards the
	/// server finds in it are applied when the answer comes.
	/// </summary>
	public class ConsumeChestCommand : WolfServiceCommand
	{
		private UserProfile profile;
		private ChestReward chest;
		private Transition.Lock transition;

		internal override bool isRPC
		{
			get { return true; }
		}

		/// <summary>
		/// withTransition keeps a loading overlay up until the answer.
		/// </summary>
		public static ConsumeChestCommand CreateAndExecute(UserProfile profile, BaseReward item, bool withTransition)
		{
			var command = new ConsumeChestCommand();
			command.profile = profile;
			command.chest = item as ChestReward;
			if (withTransition)
			{
				command.transition = Transition.Show(TransitionType.QuickLoad);
			}
			command.Execute(command.ApplyRewards, command.ReleaseTransition);
			return command;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.consumeChest = new ReqConsumeChest
			{
				chestId = chest == null ? string.Empty : chest.chestId_id
			};
			if (chest != null)
			{
				profile.Inventory.consume(chest);
			}
		}

		private void ApplyRewards(WolfServiceResp resp)
		{
			if (resp.consumeChest != null)
			{
				foreach (BaseReward reward in resp.consumeChest.rewards)
				{
					profile.Records.RecentRewards.Add(new RewardTO { id = resp.id, rewardTemplate = reward, claimed = true });
					profile.Records.ApplyReward(reward, profile.Inventory);
				}
			}
			ReleaseTransition();
		}

		private void ReleaseTransition()
		{
			if (transition != null)
			{
				transition.Release();
				transition = null;
			}
		}

		/// <summary>
		/// The mock finds one of the chest's promoted troops in it, or gold when it promotes none.
		/// </summary>
		internal override void HandleMocked()
		{
			WolfServiceResp resp = new WolfServiceResp();
			resp.consumeChest = new RespConsumeChest();
			ClientChestTemplate template = chest == null ? null : chest.chestId;
			BaseReward found;
			if (template != null && template.promotedTroopUpgradePaths_ids.Length > 0)
			{
				found = new TroopUnlockReward { troopUpgradePath_id = template.promotedTroopUpgradePaths_ids[0] };
			}
			else
			{
				found = new CurrencyReward { resource = ConfigUtils.CreateResource(ResourceType.GOLD, 100) };
			}
			found.sourceType = RewardSourceType.SUPPLY_DROP;
			resp.consumeChest.rewards = new BaseReward[] { found };
			HandleResponse(resp);
		}
	}
}
