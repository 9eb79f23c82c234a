/*
 * Stores a player progress update for the war and, in OnAddedLive, applies it to the profile's
 * current war stage. When there is no war stage, the update is dropped.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class WarProgressUpdateNotification : NotificationBase
{
    private WarPlayerProgressUpdateTO updateTo;
    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        updateTo = notificationTo.warProgressUpdate;
    }

    protected override void OnAddedLive ()
    {
        base.OnAddedLive ();

        var warStage = Profile.Contests.War;
        if (warStage != null)
        {
            warStage.UpdatePlayerProgress (updateTo);
        }
    }
}
