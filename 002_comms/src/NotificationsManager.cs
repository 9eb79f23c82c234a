/*
 * Receives notification transfer objects, skips ids it has already handled, and builds a typed
 * NotificationBase for each through a type-to-class registry. It then runs the notification's
 * OnAdded and raises Added. Live notifications that arrive before a profile exists are buffered
 * until FlushPreSyncLiveNotifications replays them. It also keeps a list of supersedable
 * notifications, which later notifications mark as superseded through a predicate they supply.
 */
using System;
using System.Collections.Generic;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.liveconfig;

public class NotificationsManager
{
    /// <summary>
    /// An id is recorded only once a profile exists, so a notification buffered or dropped before
    /// login can still be accepted later. Ids are never removed.
    /// </summary>
    private readonly HashSet<string> pastNotificationIds = new HashSet<string>(); 
	
    private Dictionary<NotificationType, Type> typeToClass = new Dictionary<NotificationType, Type>();

    /// <summary>
    /// Live notifications received while Session.Instance.Profile is null, kept in arrival order.
    /// </summary>
    private List<NotificationTO> preSyncLiveNotifications = new List<NotificationTO>();

    /// <summary>
    /// Only grows; a notification registered twice is stored once.
    /// </summary>
    private List<NotificationBase> supersedables = new List<NotificationBase>();
    private bool currentlyProcessing;

    public NotificationsManager()
    {
        Register<ChatNotification>(NotificationType.CHAT);
        Register<AllianceMembershipNotification>(NotificationType.MEMBERSHIP);
        Register<AllianceInfoUpdatedNotification>(NotificationType.ALLIANCE_INFO_UPDATED);
        Register<ProjectStatusNotification>(NotificationType.PROJECT_STATUS);
        Register<ProjectDonationNotification>(NotificationType.PROJECT_DONATION);
        Register<BattleResultNotification>(NotificationType.BATTLE_RESULT);
        Register<ContestStateChangeNotification>(NotificationType.CONTEST_STATE_CHANGE);
        Register<WarProgressUpdateNotification>(NotificationType.WAR_PROGRESS_UPDATE);
        Register<WarProgressNotification>(NotificationType.WAR_PROGRESS);
        Register<RewardNotification>(NotificationType.REWARD);
        Register<ContestParticipantUpdateNotification>(NotificationType.CONTEST_PARTICIPANT_UPDATE);
        Register<AllianceLeagueChangeNotification>(NotificationType.ALLIANCE_LEAGUE_CHANGE);
        Register<SystemMessageNotification>(NotificationType.SYSTEM_MESSAGE);
        Register<ShieldChangedNotification>(NotificationType.SHIELD_CHANGED);
        Register<PointsEventNotification>(NotificationType.POINTS_EVENT);
        Register<TimelineBundlesChangeNotification>(NotificationType.TIMELINE_BUNDLES_CHANGE);
        Register<StatChangeNotification>(NotificationType.STAT_CHANGE);
    }
	
    /// <summary>
    /// Registering the same key again replaces the earlier class.
    /// </summary>
    private void Register<T>(NotificationType key) where T : NotificationBase
    {
        typeToClass[key] = typeof(T);
    }

    public void Add(NotificationTO[] tos, NotificationPeriod period)
    {
        // True only during a batch Add; calls to the single-item Add do not set it.
        currentlyProcessing = true;
        
        // force it to be time ordered
        // doing it here instead of at the source as, potentially, this means it will be a single multipart notification that just gets sorted in despatchering
        Array.Sort(tos, delegate (NotificationTO a, NotificationTO b)
        {
            // Sorts the caller's array in place by ascending timestamp. For example, timestamps
            // 300, 100, 200 are handled as 100, 200, 300.
            return (int) (a.timestamp - b.timestamp);
        });
        
        foreach (var to in tos)
        {
            Add(to, period);
        }

        currentlyProcessing = false;
    }

    public void Add(NotificationTO to, NotificationPeriod period)
    {
        // Duplicates are skipped silently, including repeats within the same batch.
        if (pastNotificationIds.Contains(to.id))
        {
            return;
        }
        
        if (Session.Instance.Profile == null)
        {
            // Without a profile, live notifications are buffered and all others are logged and
            // discarded; neither path records the id.
            if(period == NotificationPeriod.Live)
            {
                preSyncLiveNotifications.Add(to);
            }
            // should only get Historic notifications before we login, these are filtered out server side
            else
            {
                Logger.WarnCh("notification", "Notification added while profile is null. " + to.type + " " + to.id + " " + to.timestamp);
            }
            return;
        }

        pastNotificationIds.Add(to.id);
        
        // The id is already recorded, so a type with no registered class is not retried either.
        var n = Create(to);
        if (n != null)
        {
            n.OnAdded(period);
            if (Added != null) Added(n);
        }
    }

    public void FlushPreSyncLiveNotifications()
    {
        // Replays the buffer as Live through Add, which filters duplicates at that point. Nothing
        // happens while the profile is still null.
        if (preSyncLiveNotifications != null && Session.Instance.Profile != null)
        {
            foreach (var to in preSyncLiveNotifications)
            {
                Add(to, NotificationPeriod.Live);
            }
        
            preSyncLiveNotifications.Clear();
        }
    }

    public NotificationBase Create(NotificationTO to)
    {
        Type type = null;
        typeToClass.TryGetValue(to.type, out type);
        NotificationBase notification;
        // An unregistered type logs a warning and returns null. Otherwise the class is built
        // through its parameterless constructor and given Manager and Profile before
        // PopulateFromTo, so PopulateFromTo can use them.
        if (type != null)
        {
            notification = (NotificationBase) Activator.CreateInstance(type);
        }
        else
        {
            notification = null;
            Logger.WarnCh("comms", "Failed to find class mapping for ", to.type);
        }
        
        if (notification != null)
        {
            notification.Manager = this;
            notification.Profile = Session.Instance.Profile;
            notification.PopulateFromTo(to);
        }

        return notification;
    }

    public void RegisterSupersedable(NotificationBase notification)
    {
        if (supersedables.Contains(notification)) return;
        supersedables.Add(notification);
    }

    public void SupersedPastNotificationsOf(NotificationBase parent, System.Predicate<NotificationBase> matcher)
    {
        // Runs the matcher on every registered supersedable, including the parent if it is
        // registered; the count is read once before the loop.
        for (int i = 0, isize = supersedables.Count; i < isize; i++)
        {
            var notification = supersedables[i];
            if (matcher(notification))
            {
                notification.SetSupersededBy(parent);
            }
        }
    }

    public bool IsCurrentlyProcessing()
    {
        return currentlyProcessing;
    }

    public event Action<NotificationBase> Added;

    public void AddDebugMessage(DebugMessage message)
    {
        // Wraps a debug message as a live, global system message whose timestamp is the message's
        // start time.
        var notification = new NotificationTO
                           {
                               type = NotificationType.SYSTEM_MESSAGE,
                               timestamp = message.startTime,
                               systemMessage = new SystemMessageTO
                                               {
                                                   langKey = message.translatedMessage,
                                                   fallbackText = message.message,
                                                   expiry = message.endTime,
                                                   scope = SystemMessageTO.Scope.GLOBAL
                                               }
                           };
        Add(notification, NotificationPeriod.Live);
    }
}
