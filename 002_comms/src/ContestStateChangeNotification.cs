using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

/// <summary>
/// Contest state changes are processed only at sync and live. Historic notices do nothing beyond
/// what the base class does.
/// </summary>
public class ContestStateChangeNotification : NotificationBase 
{
    private ContestTO state;

    public ContestStateChangeNotification() 
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) 
    {
        base.PopulateFromTo(notificationTo);
        state = notificationTo.contestStateChange;
    }

    public override void OnAdded(NotificationPeriod period)
    {
        base.OnAdded(period);
        // let the normal sync handle all the notification processing
        // contests are complex enough to need the sync pieces first
    }

    protected override void OnAddedAtSync()
    {
        base.OnAddedAtSync();
        // At sync this only enters the pre-sync state, and the full state application is left to
        // the contest sync.
        Profile.Contests.StateEnteredPreSync(state);
    }

    protected override void OnAddedLive() {
        // The live path calls the base at-sync hook, so OnAddedNonHistoric is invoked with the
        // AtSync period even though this is a live notice.
        base.OnAddedAtSync();
        Profile.Contests.UpdateState(state, ContestStateUpdatePeriod.Live);
    }
}
