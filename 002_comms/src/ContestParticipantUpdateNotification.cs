/*
 * On live notifications only, passes the update to the personal tournament when ptProgress is set
 * and to the kingdom league when klProgress is set; both can apply to one update.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class ContestParticipantUpdateNotification : NotificationBase 
{
    private ContestParticipantUpdateTO updateTo;
    
    public ContestParticipantUpdateNotification() 
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) 
    {
        base.PopulateFromTo(notificationTo);
        updateTo = notificationTo.contestParticipantUpdate;
    }

    protected override void OnAddedLive() 
    {
        if (updateTo.ptProgress != null)
        {
            Profile.Contests.PersonalTournament.UpdatePlayerProgress(updateTo);
        }

        if (updateTo.klProgress != null)
        {
            Profile.Contests.KingdomLeague.UpdateProgress(updateTo);
        }
    }
}
