/*
 * Stores a contest state from the notification and, in OnAddedLive, passes it to the profile's
 * contests as a live update.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class WarProgressNotification : NotificationBase
{
    private ContestTO contestTo;
    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        contestTo = notificationTo.warProgress;
    }

    protected override void OnAddedLive ()
    {
        base.OnAddedLive ();

        Profile.Contests.UpdateState (contestTo, ContestStateUpdatePeriod.Live);
    }
}
