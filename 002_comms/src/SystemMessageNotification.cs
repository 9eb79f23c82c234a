/*
 * Shows a localized server system message, unless it has expired, by queueing a canvas callback at
 * standard priority. ONLY_ME scope shows a dialog, and EVERYONE scope shows a toast on the root
 * UI.
 */
using System;
using com.torvinex.wolf.commands;

public class SystemMessageNotification : NotificationBase
{
    private SystemMessageTO systemMessage;

    public override void PopulateFromTo (NotificationTO notificationTo)
    {
        base.PopulateFromTo (notificationTo);
        systemMessage = notificationTo.systemMessage;
    }

    protected override void OnAddedNonHistoric (NotificationPeriod period)
    {
        DateTime expiryLocalTime = ServerTime.Instance.ServerToLocalTime (systemMessage.expiry);
        DateTime currentTime = ServerTime.Instance.GetCurrentTime();
        // The expiry is converted from server time to local time before the comparison. A message
        // whose expiry is now or already past is dropped.
        if (currentTime >= expiryLocalTime)
        {
            return;
        }

        string message = Lang.Tran (systemMessage.langKey, systemMessage.fallbackText);
        // A null or empty result from Lang.Tran shows nothing.
        if (string.IsNullOrEmpty (message))
        {
            return;
        }
        
        // Scopes other than ONLY_ME and EVERYONE queue nothing.
        if(systemMessage.scope == SystemMessageTO.Scope.ONLY_ME){
            Session.Instance.Queues.QueueCanvas(
                hud => {
                    BasicDialog.Show(
                        message,
                        null
                    );
                },
                null,
                SessionCallbackQueues.CanvasPriority.Standard);
        }else if(systemMessage.scope == SystemMessageTO.Scope.EVERYONE ) {
            Session.Instance.Queues.QueueCanvas (
                hud => {
                    AlertToast.AddToRootUI (
                        message,
                        10f
                    );
                },
                null,
                SessionCallbackQueues.CanvasPriority.Standard);
        }
    }
}
