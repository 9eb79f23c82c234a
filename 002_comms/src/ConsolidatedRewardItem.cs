/*
 * Bundles reward data with a count defaulting to one, and declares labeled reward items that
 * subclasses fill in through Setup.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;
public class RewardData
{
	public TroopExperienceEarnedTO troopXp;
	public RewardTO baseReward;
	public int count = 1;
}
public abstract class ConsolidatedRewardItem : MonoBehaviour
{
	[SerializeField]
	protected UILabel titleLabel;
	[SerializeField]
	protected UILabel amountLabel;
	public abstract bool Setup(RewardData rewardData);
}
