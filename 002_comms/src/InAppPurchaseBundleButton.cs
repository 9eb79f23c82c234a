/*
 * Drives a HUD button that advertises bundles for sale, alternating between time-limited bundles
 * from live config and the profile's timeline bundle that ends soonest. Setup rebuilds both
 * candidate sets, shows or hides the switch root, and restarts the CycleBundles coroutine, which
 * redraws the headline, countdown and image in turn. Setup runs from the periodic RefreshBundle
 * coroutine, from live-config and timeline change events, and when a countdown finishes. The
 * fields holding what is shown let redraws of an unchanged bundle be skipped and let a click open
 * the matching dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class InAppPurchaseBundleButton : MonoBehaviour
{
    [SerializeField] private GameObject switchRoot;
    [SerializeField] private ButtonSymbol button;
    [SerializeField] private Countdown countdown;
    [SerializeField] private UILabel headline;
    [SerializeField] private UIScalingSprite buttonImage;

    /// <summary>
    /// Replaced, not just refilled, by FindAllPossibleBundles; HasBundlesToShow also allows for it
    /// being null.
    /// </summary>
    private List<TimeLimitedBundle> timeLimitedBundlesToShow = new List<TimeLimitedBundle>();
    private UserTimeline timelineShown;
    private TimeLimitedBundle timeLimitedBundleShown;
    private UserTimeline timelineToShow;

    /// <summary>
    /// Overwritten from config in Start. RefreshBundle reads it on every loop, so the config value
    /// applies from the next wait even though OnEnable starts that coroutine before Start runs.
    /// </summary>
    private float secondsUntilnextCheck = 60f;
    /// <summary>
    /// Keeps 10 unless the configured switch time is above zero.
    /// </summary>
    private float secondsUntilnextSwitch = 10f;

    private Coroutine bundleCheck;
    private Coroutine bundleCycle;

    #region Unity Setup

    private void Start()
    {
        secondsUntilnextCheck = Config.Shared.uiConfig.bundleHUDRefreshTimeInSeconds;

        var refreshTime = Config.Shared.uiConfig.bundleHUDSwitchTimeInSeconds;
        if (refreshTime > 0f)
            secondsUntilnextSwitch = refreshTime;

        Config.LiveHandle.ConfigChanged += Setup;
        // Deactivating the object here fires OnDisable, which stops any coroutine OnEnable
        // started.
        gameObject.SetActive((ConfigUtils.Resolve(Config.Shared.feature.bundleTimelines) || LiveConfigHandle.TimeLimitedBundlesEnabled) &&
                             !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs));

        if (Session.HasProfile)
            Session.Instance.Profile.Timelines.Updated += Setup;
    }

    private void OnEnable()
    {
        if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
            bundleCheck = StartCoroutine(RefreshBundle());
    }

    private void OnDisable()
    {
        if (bundleCheck != null)
            StopCoroutine(bundleCheck);

        if (bundleCycle != null)
            StopCoroutine(bundleCycle);
    }

    private void OnDestroy()
    {
        Config.LiveHandle.ConfigChanged -= Setup;
        if (Session.HasProfile)
            Session.Instance.Profile.Timelines.Updated -= Setup;
    }

    #endregion

    #region Setup

    private void Setup()
    {
        // Unity's overloaded bool check is false once the component is destroyed, so an event
        // callback arriving after that returns here.
        if (!this)
            return;

        FindAllPossibleBundles();
        SetVisibility();

        if (gameObject.activeInHierarchy && HasBundlesToShow())
        {
            // The old cycle is stopped so only one runs, and the new one starts again at index 0.
            if (bundleCycle != null)
                StopCoroutine(bundleCycle);

            bundleCycle = StartCoroutine(CycleBundles());
        }
    }

    private IEnumerator CycleBundles()
    {
        // Shows each time-limited bundle in order, then the timeline bundle, then wraps: with
        // bundles A and B and timeline T the order is A, B, T, A; with no timeline it is A, B, A.
        // The list and timeline are reread on each pass, so if the list shrank, an out-of-range
        // index goes to the timeline branch, which resets it to 0.
        var index = 0;
        var shouldWait = false;
        while (HasBundlesToShow())
        {
            if (index < timeLimitedBundlesToShow.Count)
            {
                shouldWait = SetUpTimeLimitedBundle(timeLimitedBundlesToShow[index]);
                index++;

                if (index >= timeLimitedBundlesToShow.Count && timelineToShow == null)
                    index = 0;
            }
            else
            {
                shouldWait = SetUpTimelineBundle(timelineToShow);
                index = 0;
            }

            // A slot that drew nothing, a null entry or a null timeline, moves on after one frame
            // instead of the full switch time.
            if (shouldWait)
            {
                yield return new WaitForSeconds(secondsUntilnextSwitch);
            }
            else
            {
                yield return null;
            }
        }
    }
    #endregion

    private void FindAllPossibleBundles()
    {
        // With time-limited bundles off or IAPs disabled, the list stays empty.
        timeLimitedBundlesToShow.Clear();

        if (LiveConfigHandle.TimeLimitedBundlesEnabled && !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
        {
            timeLimitedBundlesToShow = Config.LiveHandle.GetBundlesToShow(Config.Shared, LiveConfigHandle.DebugTimeLimitedBundles);
        }

        timelineToShow = Session.HasProfile ? Session.Instance.Profile.Timelines.GetTimelineWithBundleEndingSoonest() : null;
    }

    private bool HasBundlesToShow()
    {
        return timelineToShow != null || (timeLimitedBundlesToShow != null && timeLimitedBundlesToShow.Count > 0);
    }

    private void SetVisibility()
    {
        if (switchRoot)
            switchRoot.SetActive(HasBundlesToShow());
    }

    private bool SetUpTimeLimitedBundle(TimeLimitedBundle timeLimitedBundle)
    {
        if (timeLimitedBundle != null)
        {
            // Redraws only for a new bundle; the same id, bundle, start and end times mean the
            // view already shows it.
            var refreshView = timeLimitedBundleShown == null || AreBundlesDifferent(timeLimitedBundle, timeLimitedBundleShown);

            if (refreshView)
            {
                var bundleConfig = Config.Shared.GetInAppPurchaseBundleById(timeLimitedBundle.bundle);

                if (bundleConfig != null)
                {
                    timeLimitedBundleShown = timeLimitedBundle;

                    if (headline != null)
                    {
                        // Headline priority is hudTextOverride, then nameOverride, then the
                        // configured bundle name; the chosen text goes through Lang.Tran.
                        var headlineText = bundleConfig.bundleName;
                        if (!string.IsNullOrEmpty(timeLimitedBundle.hudTextOverride))
                        {
                            headlineText = timeLimitedBundle.hudTextOverride;
                        }
                        else if (!string.IsNullOrEmpty(timeLimitedBundle.nameOverride))
                        {
                            headlineText = timeLimitedBundle.nameOverride;
                        }

                        headline.text = Lang.Tran(headlineText);
                    }

                    if (countdown)
                    {
                        countdown.gameObject.SetActive(true);
                        countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)timeLimitedBundle.endTime));
                        // Removing before adding keeps Setup subscribed only once, however often a
                        // bundle is drawn.
                        countdown.OnFinished -= Setup;
                        countdown.OnFinished += Setup;
                    }

                    if (buttonImage && bundleConfig.buttonPortrait != null)
                    {
                        ResourceLoader.Instance.LoadInto(buttonImage, bundleConfig.buttonPortrait, true, null);
                    }
                }
            }

            // True for any non-null bundle, even when nothing was redrawn or the bundle id has no
            // config entry, so the cycle still waits the switch time.
            return true;
        }

        return false;
    }

    private bool SetUpTimelineBundle(UserTimeline timeline)
    {
        // Assigned before the null check, so a null timeline clears it too.
        timelineShown = timeline;

        if (timeline != null)
        {
            if (countdown)
            {
                var haveNextEvent = timeline.NextEvent != null;

                countdown.gameObject.SetActive(haveNextEvent);
                countdown.OnFinished -= Setup;
                if (haveNextEvent)
                {
                    countdown.SetTargetTime(timeline.NextEvent.Value);
                    countdown.OnFinished += Setup;
                }
            }

            if (timeline.Bundle != null)
            {
                if (headline != null)
                {
                    headline.text = Lang.Tran(timeline.Bundle.bundleName);
                }

                if (buttonImage && timeline.Bundle.buttonPortrait != null)
                {
                    ResourceLoader.Instance.LoadInto(buttonImage, timeline.Bundle.buttonPortrait, true, null);
                }
            }

            // Clearing this makes BundleClicked open the timeline and forces the next time-limited
            // bundle to redraw.
            timeLimitedBundleShown = null;

            return true;
        }

        return false;
    }

    private void BundleClicked()
    {
        // A shown time-limited bundle wins over the timeline. The bundle.click event is tracked
        // even when neither is set, with an empty parameter set.
        var dict = new Dictionary<string, string>();
        if (timeLimitedBundleShown != null)
        {
            Analytics.AddTimeLimitedBundleParameters(dict, timeLimitedBundleShown);

            TimeLimitedBundleDialog.ShowInProgress(timeLimitedBundleShown, "hud_button");
        }
        else if (timelineShown != null)
        {
            dict["iap_timeline"] = timelineShown.Template.id;
            dict["iap_bundle"] = timelineShown.Bundle.id;
            Analytics.AddBundleParameters(dict, timelineShown.Template, timelineShown.StepTemplate);

            timelineShown.OpenDialog("hud_button");
        }

        Analytics.TrackEvent("bundle.click", dict);
    }

    private IEnumerator RefreshBundle()
    {
        while (true)
        {
            Setup();
            yield return new WaitForSeconds(secondsUntilnextCheck);
        }
    }

    /// <summary>
    /// Bundles count as equal by id, bundle, startTime and endTime, whatever their references.
    /// </summary>
    private bool AreBundlesDifferent(TimeLimitedBundle b1, TimeLimitedBundle b2)
    {
        if (b1 == null && b2 == null)
            return false;

        if (b1 == null && b2 != null)
            return true;

        if (b1 != null && b2 == null)
            return true;

        var equal = b1.id == b2.id && b1.bundle == b2.bundle && b1.startTime == b2.startTime && b1.endTime == b2.endTime;
        return !equal;
    }
}
