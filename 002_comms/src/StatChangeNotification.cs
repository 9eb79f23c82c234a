/*
 * Stores a stat change from the notification and, in OnAddedLive, repopulates the profile's stats
 * from it, skipping profiles that have no stats.
 */
using com.torvinex.wolf.commands;

public class StatChangeNotification : NotificationBase
{
    private StatChangeTO changeTo;
    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        changeTo = notificationTo.statChange;
    }

    protected override void OnAddedLive ()
    {
        base.OnAddedLive ();

        if (Profile.Stats != null)
        {
            Profile.Stats.PopulateFromTO (changeTo.stats);
        }
    }
}
