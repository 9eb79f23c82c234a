/*
 * Claims a tutorial gift once. The factory drops any gift whose id is already in the profile's
 * claimed list. Execute records the id and grants the rewards locally while the request goes out.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	internal class ClaimTutorialGiftCommand : WolfServiceCommand
	{
		private TutorialGift gift;

		public static void CreateAndEnqueue(TutorialGift gift)
		{
			var profile = Session.Instance.Profile;
			if (ArrayUtils.Contains(profile.ClaimedTutorialGiftIds, gift.id))
			{
				Logger.InfoCh("actions", "Already claimed gift '" + gift.id + "'");
				return;
			}

			var command = new ClaimTutorialGiftCommand();
			command.gift = gift;

			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.claimTutorialGift = new ReqClaimTutorialGift
			{
				tutorialGiftId = gift.id
			};

			var profile = Session.Instance.Profile;
			ArrayUtils.AddToArray(ref profile.ClaimedTutorialGiftIds, gift.id);

			foreach (var reward in gift.rewards)
			{
				var inventory = profile.Inventory;
				var results = profile.Records.ApplyReward(reward, inventory);
				// Of the rewards Records could not apply, only chests are kept, and they go into
				// the inventory; other unapplied rewards are not added here.
				if (!results.applied && reward is ChestReward)
				{
					inventory.add(reward);
				}
			}
		}
	}
}
