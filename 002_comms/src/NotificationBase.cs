/*
 * Base class for every notification. PopulateFromTo copies the id, type and timestamp from the
 * transfer object. OnAdded then records the period and dispatches to the historic, at-sync or live
 * hook; the at-sync and live hooks both lead to OnAddedNonHistoric by default. Subclasses override
 * these hooks and SetupToast, and EnqueueToast queues a canvas action that spawns a toast and
 * hands it to SetupToast. Manager and Profile are public fields that the manager fills before
 * calling PopulateFromTo.
 */
using System;
using com.torvinex.wolf.commands;
using UnityEngine;

public abstract class NotificationBase
{

    public UserProfile Profile;
    public NotificationsManager Manager;
    
    protected NotificationBase() 
    {
    }

    public string Id { get; protected set; }

    public NotificationType Type { get; protected set; }

    public NotificationPeriod Period { get; protected set; }

    public bool TimeStampKnown { get; private set; }

    public DateTime Timestamp { get; private set; }

    public NotificationBase SupersededBy { get; protected set; }

    public NotificationTO SrcNotificationTo { get; private set; }

    public virtual void PopulateFromTo(NotificationTO notificationTo)
    {
        SrcNotificationTo = notificationTo;
        Id = notificationTo.id;
        Type = notificationTo.type;
        SetTimestamp(notificationTo.timestamp);
    }

    /// <summary>
    /// Period is set here, so any override that reads Period or calls AddToAllianceChat must call
    /// base.OnAdded first.
    /// </summary>
    public virtual void OnAdded(NotificationPeriod period)
    {
        Period = period;
        switch (period)
        {
            case NotificationPeriod.Historic:
                OnAddedHistoric();
                break;
            case NotificationPeriod.AtSync:
                OnAddedAtSync();
                break;
            case NotificationPeriod.Live:
                OnAddedLive();
                break;
        }
    }

    protected virtual void OnAddedHistoric()
    {

    }

    /// <summary>
    /// Reached only through the default OnAddedAtSync and OnAddedLive, so an override of those that
    /// skips base bypasses it.
    /// </summary>
    protected virtual void OnAddedNonHistoric(NotificationPeriod period)
    {

    }

    protected virtual void OnAddedAtSync()
    {
        OnAddedNonHistoric(NotificationPeriod.AtSync);
    }

    protected virtual void OnAddedLive()
    {
        OnAddedNonHistoric(NotificationPeriod.Live);
    }
    
    public void SetTimestamp(long timestamp)
    {
        // A value of zero or less means unknown: the flag is cleared, but the previous Timestamp
        // is kept.
        if (timestamp > 0.0d)
        {
            SetTimestamp(DateUtils.UnixTimeStampToDateTime(timestamp));
        }
        else
        {
            TimeStampKnown = false;
        }
    }

    public void SetTimestamp(DateTime timestamp)
    {
        TimeStampKnown = true;
        Timestamp = timestamp;
    }

    protected void AddToAllianceChat(string text)
    {
        // Passes this notification's Timestamp and whether it is historic.
        ChatNotification.AddToAllianceChat(text, Timestamp, Period == NotificationPeriod.Historic);
    }

    public void EnqueueToast()
    {
        Session.Instance.Queues.QueueCanvas(canvas =>
        {
            Toast toast = canvas.SpawnNotification();
            if (toast)
            {
                SetupToast(toast);
            }
            else
            {
                Logger.WarnCh("notification", "Failed to make toast");
            }
        });
    }

    protected virtual void SetupToast(Toast toast)
    {
        if (toast.Labels)
        {
            toast.Labels.SetText("Unimplemented", 0);
            toast.Labels.SetText2(this.GetType().Name + ".SetupToast(Toast toast)");
        }
    }

    public virtual void SetSupersededBy(NotificationBase parent)
    {
        SupersededBy = parent;
    }

    public void PopulateTimeAgo(UILabel label)
    {
        if (label)
        {
            if (TimeStampKnown)
            {
                var diff = ServerTime.Instance.GetCurrentTime() - Timestamp;
                // Differences of 20 × 365.25 days (7,305) or more, or under 60 seconds, leave the
                // label blank. For example, a timestamp 90 seconds old gets the short time-span
                // text, while one 30 seconds old or in the future (negative difference) shows
                // nothing.
                if (diff.TotalDays >= 365.25 * 20)
                {
                    // Give it a 20 year grace for bad device time
                    label.text = string.Empty;
                    return;
                }

                if (diff.TotalSeconds < 60)
                {
                    // just happened
                    label.text = string.Empty;
                    return;
                }

                label.text = Lang.Tran("battle-log-time-ago", "Time", DateUtils.CreateShortTimeSpanString(diff));
            }
            else
            {
                label.text = string.Empty;
            }
        }
    }
}
