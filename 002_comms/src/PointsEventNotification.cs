/*
 * On live notifications only, and only when the profile has event points, sets the player's points
 * from the update. If a contributor clide is present and contributions exist for that event id, it
 * also updates that contributor's points.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class PointsEventNotification : NotificationBase {

    private PointsEventChangeTO changeTo;

    public PointsEventNotification() 
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo)
    {
        base.PopulateFromTo(notificationTo);
        changeTo = notificationTo.pointsEventChange;
    }

    protected override void OnAddedLive()
    {
        base.OnAddedLive();
        if (Profile.EventPoints != null)
        {
            var eventParticipation = changeTo.eventParticipation;
            Profile.EventPoints.SetPoints(eventParticipation.points);
            UserEventContributions contributions;
            if (!string.IsNullOrEmpty(changeTo.contributorClide) && Profile.EventPoints.Contributions.TryGetValue(eventParticipation.eventId, out contributions))
            {
                contributions.ContributorUpdate(changeTo.contributorClide, changeTo.contributorPoints);
            }
        }
    }
}
