/*
 * Runs the in-app purchase bundle timelines. UserTimelines keeps one UserTimeline per configured
 * timeline, restores each one's saved step and status, and on a throttled Update advances every
 * timeline with the current server time. A UserTimeline moves its current step through Countdown,
 * InProgress, Cooldown and Claimed, then on to the next step, and restarts or stops at the end.
 * ProcessStatus makes one such move, and Update repeats it until the state settles. When any
 * timeline changes, all statuses are sent in a command and Updated fires, while a timeline
 * entering a bundle step queues its dialog and tracks analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// State of one timeline: the current step, its phase, and stepStartTime, when that phase began.
/// Config durations are multiplied by 1000 to match the units of stepStartTime and now.
/// </summary>
public class UserTimeline {
    public readonly InAppPurchaseTimeline Template;
    public TimelineStatusTO.Status StepStatus { get; private set; }
    public InAppPurchaseTimelineStep StepTemplate { get; private set; }
    private long stepStartTime;
    /// <summary>
    /// Time at which the current phase is due to end, set by DeduceStatusExpiry; null when the
    /// phase has no timed end.
    /// </summary>
    public DateTime? NextEvent { get; private set; }

    /// <summary>
    /// Null unless the current step is a bundle step.
    /// </summary>
    public InAppPurchaseBundle Bundle {
        get { return (StepTemplate as InAppPurchaseTimelineStepBundle)?.bundle; }
    }

    public UserTimeline(InAppPurchaseTimeline template) {
        Logger.InfoCh("timeline", "Creating timeline " + GetHashCode() + " for " + template.id);
        Template = template;
    }

    public void OnDestroy() {
    }

    public TimelineStatusTO PopulateToTO() {
        TimelineStatusTO to = new TimelineStatusTO();
        to.stepStartTime = stepStartTime;
        to.status = StepStatus;
        to.timelineId = Template.id;
        to.timelineStepId = StepTemplate == null ? null : StepTemplate.id;
        return to;
    }

    /// <summary>
    /// The step is restored only when the saved id is one of this timeline's steps, and the step
    /// object is then looked up by id in the shared config. A mismatched timeline id is only
    /// logged. Otherwise the timeline restarts as Idle with no step.
    /// </summary>
    public void PopulateFromTO(TimelineStatusTO to) {
        stepStartTime = to.stepStartTime;
        if (!String.IsNullOrEmpty(to.timelineStepId) && Template.steps.Any(stepConfig => stepConfig.id == to.timelineStepId)) {
            // The saved step exists.
            if (to.timelineId != Template.id) {
                Logger.WarnCh("timeline", "Timeline mismatch: " + to.timelineId + " != " + Template.id);
            }
            StepTemplate = Config.Shared.GetInAppPurchaseBundleTimelineStepById(to.timelineStepId);
            StepStatus = to.status;
            DeduceStatusExpiry();
        }
        else {
            // The saved step does not exist or the timeline is over.
            if (!String.IsNullOrEmpty(to.timelineStepId)) {
                Logger.WarnCh("timeline", "Step " + to.timelineStepId + " not found in timeline " + Template.id);
            }

            StepTemplate = null;
            StepStatus = TimelineStatusTO.Status.Idle;
        }
    }

    /// <summary>
    /// Needs a current step. Moves stepStartTime back so that a full step duration has already
    /// passed at now: duration 60 at now N gives N - 60000, so the next timed InProgress check
    /// finds the step over.
    /// </summary>
    public void BumpUpdate(long now) {
        var _stepStartTime = stepStartTime;        
        stepStartTime = now - StepTemplate.duration * 1000;
        Logger.InfoCh("timeline", "Bumping along timeline " + Template.id + 
            " template=" + (StepTemplate==null?null:StepTemplate.id) + " " + StepStatus +
            " stepStartTime was " + DateUtils.UnixTimeStampToDateTime(_stepStartTime) +
            " now " + DateUtils.UnixTimeStampToDateTime(stepStartTime));
    }

    /// <summary>
    /// Update the timeline status
    /// </summary>
    public bool Update(long now) {
        // The old state is kept so the return value can report whether anything changed.
        long oldStepStartTime = stepStartTime;
        TimelineStatusTO.Status oldStatus = StepStatus;
        InAppPurchaseTimelineStep oldStepTemplate= StepTemplate;

        // The timeline only advances while its own requirement holds and at least one step could
        // still be live: a bundle step whose bundle requirement passes, or a wait step whose
        // waitUntil is not met yet or whose duration exceeds 10.
        bool reqStatus = Requirements.Eval(Template.requirement);
        if (reqStatus && Template.steps.Any(step => {
                var bundle = step as InAppPurchaseTimelineStepBundle;
                if (bundle != null) {
                    if (bundle.bundle != null && Requirements.Eval(bundle.bundle.requirement)) return true;
                }
                var wait = step as InAppPurchaseTimelineStepWait;
                if (wait != null) {
                    if (!Requirements.Eval(wait.waitUntil) || wait.duration > 10) return true;
                }
                return false;

            })) {
            // Timeline status can be determined by evaluating the status of the timeline to its eventual steady state
            int loopCount = 0;
            // ProcessStatus returns true once the state stops moving, so several phases can pass
            // in one call. A bundle step with countdownBefore 0 goes from Idle to Countdown to
            // InProgress at the same now, then stops while its duration runs. The 1000-pass cap
            // ends the loop for a timeline that never settles.
            while (!ProcessStatus(now)) {
                Logger.InfoCh("timeline", "Unsettled timeline", Template.id, "from", (oldStepTemplate == null ? "NULL" : oldStepTemplate.id), oldStatus, DateUtils.UnixTimeStampToDateTime(oldStepStartTime), "to", (StepTemplate == null ? "NULL" : StepTemplate.id), StepStatus, DateUtils.UnixTimeStampToDateTime(stepStartTime));
                if (++loopCount >= 1000) {
                    Logger.ErrorCh("timeline", ErrorCodes.TimelineHasTooManySteps, "Timeline " +  Template.id + " contains infinite (>"+1000+") loop");
                    break;
                }
            }            
        }
        else {
            // Without a live step the timeline is cleared. Claimed is kept so a finished timeline
            // stays finished, and any other phase falls back to Idle.
            if (StepStatus != TimelineStatusTO.Status.Idle && StepStatus != TimelineStatusTO.Status.Claimed) {
                if (reqStatus) Logger.WarnCh("timeline", "Timeline with no valid steps", Template.id);
                StepStatus = TimelineStatusTO.Status.Idle;
            }
            stepStartTime = 0;
            StepTemplate = null;
        }


        // A change to the start time, the phase or the step counts. Only then is the expiry
        // recomputed, the transition logged, and the dialog and analytics steps run.
        bool dirty = oldStepStartTime != stepStartTime || oldStatus != StepStatus || oldStepTemplate != StepTemplate;
        if (dirty) {
            DeduceStatusExpiry();
            Logger.InfoCh("timeline", "Timeline " + GetHashCode() + " transition", Template.id, "from", (oldStepTemplate == null ? "NULL" : oldStepTemplate.id), oldStatus, DateUtils.UnixTimeStampToDateTime(oldStepStartTime), "to", (StepTemplate == null ? "NULL" : StepTemplate.id), StepStatus, DateUtils.UnixTimeStampToDateTime(stepStartTime));
            if (StepStatus == TimelineStatusTO.Status.InProgress) {
                var bundle = StepTemplate as InAppPurchaseTimelineStepBundle;
                if (bundle != null) {
                    // The state is captured so the queued callback can tell whether the timeline
                    // moved on before the canvas ran it; only an unchanged state opens the dialog.
                    var queuedStepStartTime = stepStartTime;
                    var queuedStepStatus = StepStatus;
                    var queuedStepTemplate = StepTemplate;
                    Session.Instance.Queues.QueueCanvas(canvas => {
                        if (stepStartTime == queuedStepStartTime && StepStatus == queuedStepStatus && StepTemplate == queuedStepTemplate) {
                            OpenDialog("automatic");
                        }
                        else {
                            Logger.InfoCh("timeline", "Discarding invalid dialog from " + GetHashCode() + " " + Template.id);
                            // Do nothing, we're expired.
                        }
                    });
                }

                // Bundle reads the new step here, so bundle.start is tracked for each bundle step
                // that enters InProgress.
                if (Bundle != null) {
                    var dict = new Dictionary<string, string>{{"iap_timeline", Template.id},{ "iap_bundle", Bundle.id }};
                    Analytics.AddBundleParameters(dict, Template, StepTemplate);
                    Analytics.TrackEvent("bundle.start", dict);
                }
            }
            else if (oldStatus == TimelineStatusTO.Status.InProgress) {
                var oldBundle = oldStepTemplate as InAppPurchaseTimelineStepBundle;
                if (oldBundle != null && oldBundle.bundle != null) {
                    var dict = new Dictionary<string, string> { { "iap_timeline", Template.id }, { "iap_bundle", oldBundle.bundle.id } };
                    Analytics.AddBundleParameters(dict, Template, StepTemplate);
                    Analytics.TrackEvent("bundle.finish", dict);
                }                
            }
        }
        return dirty;
    }

    /// <summary>
    /// Shows nothing when the IAP-disable feature resolves to true; for a non-bundle step the
    /// dialog is passed null.
    /// </summary>
    public void OpenDialog(string trafficSource) {
        if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false)) {
            TimeLimitedBundleDialog.ShowInProgress(this, StepTemplate as InAppPurchaseTimelineStepBundle, trafficSource);
        }
    }

    /// <summary>
    /// Sets NextEvent to the phase start plus that phase's length: countdownBefore for Countdown,
    /// duration for InProgress and cooldownAfter for Cooldown. A wait step with a waitUntil
    /// requirement ends on that condition rather than on time, so it gets no NextEvent, and neither
    /// do Idle and Claimed.
    /// </summary>
    private void DeduceStatusExpiry() {
        NextEvent = null;
        switch(StepStatus) {
            case TimelineStatusTO.Status.Idle:
                break;
            case TimelineStatusTO.Status.Countdown:
                if (StepTemplate != null) { NextEvent = DateUtils.UnixTimeStampToDateTime(stepStartTime + StepTemplate.countdownBefore * 1000); }
                break;
            case TimelineStatusTO.Status.InProgress:
                var wait = StepTemplate as InAppPurchaseTimelineStepWait;
                if (wait != null && wait.waitUntil != null) {
                    NextEvent = null;
                }
                else if (StepTemplate != null) {
                    NextEvent = DateUtils.UnixTimeStampToDateTime(stepStartTime + StepTemplate.duration * 1000);
                }
                break;
            case TimelineStatusTO.Status.Cooldown:
                if (StepTemplate != null) { NextEvent = DateUtils.UnixTimeStampToDateTime(stepStartTime + StepTemplate.cooldownAfter * 1000); }
                break;
            case TimelineStatusTO.Status.Claimed:
                NextEvent = null;
                break;
        }
    }

    /// <summary>
    /// Makes at most one phase transition and returns true when none was possible at now, meaning
    /// the state has settled. Each transition sets stepStartTime to now, so the next phase's length
    /// counts from the transition itself, not from the moment the previous phase was due to end.
    /// </summary>
    private bool ProcessStatus(long now) {
        bool exit = false;
        var bundle = StepTemplate as InAppPurchaseTimelineStepBundle;
        // A bundle step whose bundle is missing or no longer meets its requirement is forced to
        // Claimed, so the switch below moves on to the next step in this same pass.
        if (bundle != null) {
            if (bundle.bundle == null || !Requirements.Eval(bundle.bundle.requirement)) {
                // How did we get into this state? Move to the next step
                StepStatus = TimelineStatusTO.Status.Claimed;
                stepStartTime = now;
            }
        }
        switch (StepStatus) {
            case TimelineStatusTO.Status.Idle:
                // While the timeline requirement fails, the timeline stays Idle and settled.
                if (Requirements.Eval(Template.requirement)) {
                    StepTemplate = Template.steps.First();
                    StepStatus = TimelineStatusTO.Status.Countdown;
                    stepStartTime = now;
                }
                else {
                    exit = true;
                }
                break;
            case TimelineStatusTO.Status.Countdown:
                bool countdownOver = now >= stepStartTime + StepTemplate.countdownBefore * 1000;
                if (countdownOver) {
                    StepStatus = TimelineStatusTO.Status.InProgress;
                    stepStartTime = now;                 
                }
                else {
                    exit = true;
                }
                break;
            case TimelineStatusTO.Status.InProgress:
                var wait = StepTemplate as InAppPurchaseTimelineStepWait;
                bool waitGoalReached;
                // A wait step with waitUntil ends when that requirement passes; any other step
                // ends after its duration.
                if (wait != null && wait.waitUntil != null) {
                    waitGoalReached = Requirements.Eval(wait.waitUntil);
                }
                else {
                    waitGoalReached = now >= stepStartTime + StepTemplate.duration * 1000;
                }

                if (waitGoalReached) {
                    StepStatus = TimelineStatusTO.Status.Cooldown;
                    stepStartTime = now;                 
                }
                else {
                    exit = true;
                }
                break;
            case TimelineStatusTO.Status.Cooldown:
                bool cooldownOver = now >= stepStartTime + StepTemplate.cooldownAfter * 1000;
                if (cooldownOver) {
                    StepStatus = TimelineStatusTO.Status.Claimed;
                    stepStartTime = now;
                }
                else {
                    exit = true;
                }
                break;
            case TimelineStatusTO.Status.Claimed:
                // FindIndex returns -1 when the step is absent, so the +1 restarts at the first
                // step. StepTemplate is null in Claimed once a non-repeatable timeline has ended,
                // and then there is nothing further to advance to.
                if (StepTemplate == null) {
                    exit = true;
                    break;
                }
                int ix = Array.FindIndex(Template.steps, step => step.id == StepTemplate.id) + 1;
                // With three steps, leaving the second gives index 2 and the third step starts its
                // Countdown; leaving the last gives 3, which is past the end of the array.
                if (ix < Template.steps.Length) {
                    StepTemplate = Template.steps[ix];
                    stepStartTime = now;
                    StepStatus = TimelineStatusTO.Status.Countdown;
                }
                else if (Template.repeatable) {
                    StepTemplate = null;
                    stepStartTime = now;
                    StepStatus = TimelineStatusTO.Status.Idle;
                }
                else {
                    // There are no more steps!
                    StepTemplate = null;
                    // The status stays Claimed with no step, which the null check above treats as
                    // settled on every later call.
                    stepStartTime = now;
                    exit = true;
                }
                break;
        }

        return exit;
    }
}

/// <summary>
/// Owns one UserTimeline per configured timeline, keyed by timeline id, and drives their updates
/// and saving.
/// </summary>
public class UserTimelines: PlayerComponent {
    private readonly Dictionary<string, UserTimeline> timelines = new Dictionary<string, UserTimeline>();
    private long nextUpdateTime;
    public event Action Updated;

    /// <summary>
    /// Subscribes to new client contexts only when a session exists at the time of attaching.
    /// </summary>
    public override void SetParent(PlayerProfile profile) {
        base.SetParent(profile);
        if (Session.Exists) {
            Session.Instance.Context.OnNewContext += HandleOnNewContext;
        }
    }

    /// <summary>
    /// Find the timeline with a bundle with the soonest bundle expiry time.
    /// </summary>
    public UserTimeline GetTimelineWithBundleEndingSoonest() {
        // Only InProgress timelines with a bundle qualify. They are sorted by NextEvent, earliest
        // first, with a null NextEvent taken as DateTime.MinValue so it sorts first. Returns null
        // when none qualify.
        var timelineList = timelines.Where(t => t.Value.StepStatus == TimelineStatusTO.Status.InProgress && t.Value.Bundle != null).Select(t=>t.Value).ToList();
        timelineList.Sort((a,b) => Math.Sign((a.NextEvent ?? DateTime.MinValue).ToFileTime() - (b.NextEvent ?? DateTime.MinValue).ToFileTime()));
        return timelineList.FirstOrDefault();
    }

    public UserTimeline GetTimelineById(string id) {
        // A null or empty id returns null without logging; an unknown id is logged as an error.
        if (!String.IsNullOrEmpty(id) && timelines.ContainsKey(id)) return timelines[id];
        if (!String.IsNullOrEmpty(id)) Logger.ErrorCh("timeline", ErrorCodes.TimelineIdInvalid, "Time line with id " + id + " does not exist");
        return null;
    }

    void HandleOnNewContext(ClientContext obj) {
        // Updates only when bundle timelines are enabled and IAPs are not disabled, with both
        // flags taken as false when unset.
        if (ConfigUtils.Resolve(Config.Shared.feature.bundleTimelines, false) && !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false)) {
            Update();
        }
    }

    #region implemented abstract members of SyncTransferObject

    /// <summary>
    /// Existing timelines are released and rebuilt from the shared config before saved statuses are
    /// applied, so a timeline with no saved status keeps the state a new UserTimeline starts with.
    /// </summary>
    public override void PopulateFromTO(PlayerTO to) {
        base.PopulateFromTO(to);
        foreach (var timeline in timelines) {
            timeline.Value.OnDestroy();
        }
        timelines.Clear();

        foreach (var timelineConfig in Config.Shared.inAppPurchaseBundleTimelines) {
            timelines[timelineConfig.id] = new UserTimeline(timelineConfig);
        }

        if (to.profileExtra != null) {
            PopulateFromTO(to.profileExtra.timelineStatuses);
        }
    }

    /// <summary>
    /// Saved statuses for timelines that are no longer in the config are logged and dropped.
    /// </summary>
    public void PopulateFromTO(TimelineStatusTO[] timelineStatuses) {
        foreach (var timelineTO in timelineStatuses) {
            UserTimeline timeline = null;
            if (timelines.TryGetValue(timelineTO.timelineId, out timeline)) {
                timeline.PopulateFromTO(timelineTO);                
            }
            else {
                Logger.WarnCh("timeline", "Timeline has been erased: " + timelineTO.timelineId);
            }
        }
    }

    public override void PopulateToTO(PlayerTO to) {
        base.PopulateToTO(to);
        // Clears and then refills the saved statuses with one entry per timeline.
        ArrayUtils.ClearArray(ref to.profileExtra.timelineStatuses);
        ArrayUtils.AddToArray(ref to.profileExtra.timelineStatuses, timelines.Values.Select(t => t.PopulateToTO()));
    }
    #endregion

    /// <summary>
    /// Runs at most once per 10000 of server time, and an earlier call returns without touching any
    /// timeline. All timelines are advanced with the same now, and a single changed timeline is
    /// enough to send every timeline's status and fire Updated.
    /// </summary>
    public void Update() {
        var now = ServerTime.Instance.GetCurrentTimeLong();
        if (nextUpdateTime > now) return;
        nextUpdateTime = now + 10000;
        bool dirty=false;
        foreach(var timeline in timelines.Values) {
            if (timeline.Update(now)) dirty = true;
        }
        if (dirty) {
            comms.SetInAppPurchaseTimelinesCommand.CreateAndEnqueue(timelines.Values.Select(t => t.PopulateToTO()).ToList());
            if (Updated!=null) Updated();
        }
    }

    /// <summary>
    /// Returns the first InProgress timeline whose bundle has the given sku id, or null if there is
    /// none.
    /// </summary>
    public UserTimeline GetInProgressTimelineWithSKU(string skuId) {
        foreach(var timeline in timelines.Values) {
            if (timeline.Bundle != null && timeline.StepStatus == TimelineStatusTO.Status.InProgress && timeline.Bundle.sku_id == skuId) {
                return timeline;
            }
        }
        return null;
    }
}
