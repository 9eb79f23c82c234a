/*
 * Stores a timeline bundles change from the notification and, in OnAddedLive, repopulates the
 * profile's timelines from its status list, skipping profiles that have no timelines.
 */
using com.torvinex.wolf.commands;

public class TimelineBundlesChangeNotification : NotificationBase
{
    private TimelineBundlesChangeTO changeTo;
    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        changeTo = notificationTo.timelineBundlesChange;
    }

    protected override void OnAddedLive ()
    {
        base.OnAddedLive ();

        if (Profile.Timelines != null)
        {
            Profile.Timelines.PopulateFromTO (changeTo.timelineStatuses.statuses);
        }
    }
}
