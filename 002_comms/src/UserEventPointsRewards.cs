using System.Collections.Generic;
using com.torvinex.wolf.model;

/// <summary>
/// The points event rewards the player has had, by reward id.
/// </summary>
public class UserEventPointsRewards : PlayerComponent
{
	private readonly HashSet<string> rewardIds = new HashSet<string>();

	public void PopulateFromTOs(RewardTO[] rewards)
	{
		rewardIds.Clear();
		if (rewards != null)
		{
			foreach (RewardTO reward in rewards)
			{
				rewardIds.Add(reward.id);
			}
		}
	}

	public void AddReward(string rewardId)
	{
		rewardIds.Add(rewardId);
	}
}
