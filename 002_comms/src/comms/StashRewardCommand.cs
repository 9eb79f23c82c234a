/*
 * Builds a stash request naming the reward and, the first time only, marks the reward claimed and
 * adds its template to the profile's inventory.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Keeps a granted reward (a chest) in the inventory to open later.
	/// </summary>
	public class StashRewardCommand : WolfServiceCommand
	{
		private UserProfile profile;
		private RewardTO reward;

		public static void CreateAndEnqueue(UserProfile profile, RewardTO reward)
		{
			var command = new StashRewardCommand();
			command.profile = profile;
			command.reward = reward;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.stashReward = new ReqStashReward
			{
				rewardId = reward.id
			};
			// An already-claimed reward still sends its request, but is not added to the inventory
			// a second time.
			if (!reward.claimed)
			{
				reward.claimed = true;
				profile.Inventory.add(reward.rewardTemplate);
			}
		}
	}
}
