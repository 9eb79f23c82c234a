/*
 * Copies a shield expiry from a server notification onto the profile records when the base class
 * calls OnAddedLive.
 */
using com.torvinex.wolf.commands;

public class ShieldChangedNotification : NotificationBase
{
    private ShieldChangeTO to;
    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        to = notificationTo.shieldChanged;
    }

    protected override void OnAddedLive ()
    {
        base.OnAddedLive ();

        // A zero or negative expiry leaves the stored time unchanged.
        if (to != null && to.shieldExpiry > 0)
        {
            Profile.Records.ShieldExpiryTime = DateUtils.UnixTimeStampToDateTime (to.shieldExpiry);
        }
    }
}
