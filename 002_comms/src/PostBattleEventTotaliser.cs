using UnityEngine;

/// <summary>
/// The totaliser page of the post-event battle screen: the player's event points after the
/// battle, with the points it added.
/// </summary>
public class PostBattleEventTotaliser : MonoBehaviour
{
	[SerializeField] private UILabel totalLabel;
	[SerializeField] private UILabel addedLabel;

	public void SetUpWon(BattleDirector director, PVPWorldSetup setup)
	{
		int added = director == null ? 0 : director.GetEventPointsOrPotentialEventPoints(true);
		int total = Session.HasProfile ? Session.Instance.Profile.EventPoints.TotaliserEventPointsToDisplay : added;
		PopulateUtil.Populate(totalLabel, StringUtils.AddCommasToNumber(total));
		PopulateUtil.Activate(addedLabel, added > 0 ? "+" + StringUtils.AddCommasToNumber(added) : null);
	}
}
