using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Claims a reward the server granted: it is applied to the profile (a chest goes to the
	/// inventory) and marked claimed.
	/// </summary>
	public class ClaimRewardCommand : WolfServiceCommand
	{
		private UserProfile profile;
		private RewardTO reward;

		public static void CreateAndEnqueue(UserProfile profile, RewardTO reward)
		{
			var command = new ClaimRewardCommand();
			command.profile = profile;
			command.reward = reward;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.claimReward = new ReqClaimReward
			{
				rewardId = reward.id
			};
			if (!reward.claimed)
			{
				reward.claimed = true;
				UserRecords.RewardResults results = profile.Records.ApplyReward(reward.rewardTemplate, profile.Inventory);
				if (!results.applied && reward.rewardTemplate is ChestReward)
				{
					profile.Inventory.add(reward.rewardTemplate);
				}
			}
		}
	}
}
