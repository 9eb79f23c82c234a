using UnityEngine;

/// <summary>
/// The points event page of the post-event battle screen: the event points the battle earned.
/// </summary>
public class PostBattleEventPoints : MonoBehaviour
{
	[SerializeField] private UILabel pointsLabel;
	[SerializeField] private UILabel titleLabel;

	public int Points { get; private set; }

	public void SetUpWon(BattleDirector director)
	{
		Points = director == null ? 0 : director.GetEventPointsOrPotentialEventPoints(true);
		PopulateUtil.Activate(titleLabel, Lang.Tran("event-points-earned", "Event points earned"));
		PopulateUtil.Populate(pointsLabel, "+" + StringUtils.AddCommasToNumber(Points));
	}
}
