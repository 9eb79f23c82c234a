/*
 * Adds the defence battle to the profile's records for every period, and on live notifications
 * only shows a toast naming the attacker.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class BattleResultNotification : NotificationBase
{
    private BattleResultTO result;
    
    public BattleResultNotification()
    {

    }
    
    public override void PopulateFromTo(NotificationTO notificationTo)
    {   
        base.PopulateFromTo(notificationTo);
        result = notificationTo.battleResult;
    }
    
    public override void OnAdded(NotificationPeriod period)
    {
        base.OnAdded(period);
        Session.Instance.Profile.Records.AddDefenceBattle(result);
        
        if (period == NotificationPeriod.Live)
        {
            EnqueueToast();
        }
    }
    
    protected override void SetupToast(Toast toast)
    {
        // Called from the queued canvas action in EnqueueToast; nothing is written when the toast
        // has no labels.
        if (toast.Labels)
        {
            toast.Labels.SetText(Lang.Tran("attacked.notification", "You were attacked!"), 0);
            toast.Labels.SetText2(result.attackerName);
        }
    }
}
