/*
 * Keeps one shared loading overlay alive for as long as any caller holds a Lock on it. Show
 * creates or reuses the instance through TryShow, which loads a prefab chosen by TransitionType
 * from Resources, and returns a new Lock. Release and ReleaseAll remove locks; once none remain,
 * LateUpdate calls Out, which plays FadeOutClip or finishes at once, and OnFadedOut destroys the
 * object. State moves through FadingIn, FadedIn, FadingOut and FadedOut. Actions given to
 * WhenReleased wait in a queue until the last lock goes. Static helpers set the label, progress
 * bar and login buttons on the current instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Transition : MonoBehaviour
{
    /// <summary>
    /// A handle for one retained lock; its identity in the parent's HashSet is what counts, so each
    /// Retain yields a separate lock.
    /// </summary>
    public class Lock
    {
        private Transition parent;

        public Lock(Transition parent)
        {
            this.parent = parent;
        }

        public void Release()
        {
            // The Unity bool check skips the call once the parent Transition has been destroyed.
            if (parent)
            {
                parent.Release(this);
            }
        }
    }

    /// <summary>
    /// The current shared overlay; after it is replaced, an older instance may still be fading out
    /// on its own.
    /// </summary>
    private static Transition instance;

    // last logged label text, to avoid logging the same label twice
    private static string prevText;

    public Animation FadingAnimation;
    public AnimationClip FadeOutClip;

    [SerializeField]
    private UILabel mainLabel;

    [SerializeField]
    private UILabel appLabel;

    [SerializeField]
    private UIProgressBar progress;

    [SerializeField]
    private YodoLoadUI yodoLoadUI;

    [SerializeField]
    private GameObject[] hideOnFadeOut;

    [SerializeField]
    private GameObject Bottom;
    [SerializeField]
    private GameObject YYBLoginButton;
    [SerializeField]
    private GameObject OtherLoginButton;

    private TranstionState state;
    public UITweener tweener;
    public ButtonSymbol PrivacyButton;

    public GameObject PrivacyHolder;
    float lastLoginTime = 0;
    private HashSet<Lock> locks = new HashSet<Lock>();

    //called on release, one off calls for things we want to have called when UI releases
    private Queue<Action> onReleaseActions = new Queue<Action>();

    /// <summary>
    /// Requests a transition lock to prevent UI progress until released, returning the lock
    /// handle that can be used to release later (you can also call lock.release() if you saved the handle)
    /// </summary>
    public static Lock Show(TransitionType type = TransitionType.Default)
    {
        return TryShow(type).Retain();
    }

    public static void ReleaseAllLocks()
    {
        if (instance)
        {
            instance.ReleaseAll();
        }
    }

    public static TranstionState State
    {
        // With no live instance, including after OnFadedOut has destroyed it, the state reads as
        // FadedOut, so Transitioning is false.
        get { return instance ? instance.state : TranstionState.FadedOut; }
    }

    public static bool Transitioning
    {
        get { return State != TranstionState.FadedOut; }
    }

    public static void SetText(string text)
    {
        if (prevText != text)
        {
            prevText = text;
            Logger.InfoCh("UI", "Transition label: " + text);
        }
        if (instance && instance.mainLabel)
        {
            instance.mainLabel.text = text;
        }
    }

    public static bool IsTransitionActive()
    {
        return instance != null;
    }

    public static string TransitionTrackingName()
    {
        return instance.name;
    }
    public static void SetProgress(float ratio)
    {
        // GetInt returns 0 when the key is absent, so the first-start event is tracked once and
        // the stored nonzero value skips it afterwards.
        if(PlayerPrefs.GetInt("Events_Tutorial") == 0)
        {
            Yodo1.Utils.DebugColorG("first.start.game");
            Analytics.TrackEvent("first.start.game", "", "");
            PlayerPrefs.SetInt("Events_Tutorial", 2);
            PlayerPrefs.Save();
        }
        if (instance && instance.yodoLoadUI)
        {
            // A negative ratio hides the loader widget, but the value is still passed on to it.
            if (ratio < 0)
            {
                instance.yodoLoadUI.gameObject.SetActive(false);
                instance.yodoLoadUI.setLoadText(ratio);
            }
            else
            {
                instance.yodoLoadUI.gameObject.SetActive(true);
                instance.yodoLoadUI.setLoadText(ratio);
            }
        }
        if (instance && instance.progress)
        {
            instance.LogProgress();
            if (ratio < 0)
            {
                instance.progress.gameObject.SetActive(false);
                instance.progress.value = ratio;
            }
            else
            {
                instance.progress.gameObject.SetActive(true);
                instance.progress.value = ratio;
            }
        }
    }

    /// <summary>
    /// Fade in if currently Faded out, tries for a lock.
    /// 
    /// Returns this transition as a shared lock for all Transition members
    /// </summary>
    /// <returns></returns>
    private static Transition TryShow(TransitionType type = TransitionType.Default)
    {
        // don't start another transition
        if (instance && State != TranstionState.FadingOut && State != TranstionState.FadedOut )
        {
            // An instance that is fading in or faded in is reused, so overlapping Show calls share
            // one overlay and only add locks.
            return instance;
        }

        Logger.InfoCh("UI", "Transition: Started Fading IN " + type);

        // Cleared so the first SetText of the new transition is logged even if it repeats the last
        // logged text.
        prevText = null;

        var prefab = GetPrfab(type);

        // A previous instance that is fading out is not destroyed here; it finishes its fade
        // because LateUpdate ignores instances in FadingOut.
        instance = RootUI.AddPrefab<Transition>(prefab);
        instance.gameObject.SetActive(true);
        UIUtils.MakeUISceneLoadPersisted(instance.gameObject);

        return instance;
    }

    private static GameObject GetPrfab(TransitionType type)
    {
        string name;
        switch (type)
        {
            case TransitionType.Wolf:
                name = "Transition/TransitionWolf";
                break;
            case TransitionType.QuickLoad:
                name = "Transition/TransitionTransparent";
                break;
            case TransitionType.Battle:
                name = "Transition/TransitionBattle";
                break;
            case TransitionType.UiScene:
                name = "Transition/Transition";
                break;
            case TransitionType.Default:
                name = "Transition/Transition";
                break;
            // UiScene, Default and any unlisted type all use the same prefab.
            default:
                name = "Transition/Transition";
                break;

        }

        // Resources.Load returns null when nothing exists at that path.
        return Resources.Load(name) as GameObject;
    }

    private void LogProgress()
    {
    }

    private void Awake()
    {
        LogProgress();
        // The progress bar and app label start hidden; SetProgress shows the bar for non-negative
        // ratios.
        GameObjectUtils.SetActiveIfExists(progress, false);
        GameObjectUtils.SetActiveIfExists(appLabel, false);

        if (PrivacyButton != null)
        {
            PrivacyButton.ResetOnClick(OnPrivacyClicked);
        }

        state = TranstionState.FadingIn;

        // without an automatically playing animation the transition counts as already faded in
        if (FadingAnimation == null || !FadingAnimation.playAutomatically)
        {
            state = TranstionState.FadedIn;
        }

        // hide login
        if (YYBLoginButton)
        {
            YYBLoginButton.SetActive(false);
        }
        if (OtherLoginButton)
        {
            OtherLoginButton.SetActive(false);
        }
    }

    void OnDestroy()
    {
    }

    void OnPrivacyClicked(ButtonSymbol obj)
    {
        PrivacyPolicy.PrivacyPolicyButtonClicked();
    }

    /// <summary>
    /// Will run the action as soon as all transition locks are released
    /// </summary>
    public static void WhenReleased(Action act)
    {
        // if already faded just call instantly
        if (instance == null || instance.locks.Count == 0)
        {
            // The test is the lock count, not the fade state, so an action runs at once while a
            // lockless overlay is still fading out.
            act();
        }
        else
        {
            instance.onReleaseActions.Enqueue(act);
        }
    }

    public Lock Retain()
    {
        var handle = new Lock(this);
        locks.Add(handle);
        Logger.InfoCh("UI", "Transition.Retain. currently has " + locks.Count + " locks");
        return handle;
    }

    public void Release(Lock unlock)
    {
        // Releasing a lock that is not held, such as a second Release on the same handle, does
        // nothing.
        if (locks.Contains(unlock))
        {
            locks.Remove(unlock);
            Logger.InfoCh("UI", "Transition.Release now has " + locks.Count + " locks. (will transition out on next update if no new)");

            if (locks.Count == 0)
            {
                // Queued actions run only when the last lock goes, in the order they were queued;
                // the fade itself starts on the next LateUpdate.
                while (onReleaseActions.Count > 0)
                {
                    Action act = onReleaseActions.Dequeue();
                    if (act != null)
                        act();
                }
            }
        }
    }

    public void ReleaseAll()
    {
        int count = locks.Count;
        // Unlike Release, this does not run the onReleaseActions queue, and it starts the fade out
        // at once instead of waiting for LateUpdate.
        locks.Clear();
        Logger.InfoCh("UI", "Transition.ReleasedAll. had " + count + " locks.");
        Out();
    }

    void LateUpdate()
    {
        // if not yet fading out, check whether the transition can go
        if (state != TranstionState.FadingOut)
        {
            // check singleton, we should never have a Transition object in a scene if it doesn't' go
            //  throughn instantiate 
            if (instance != this)
            {
                // A Transition that is not the static instance, for example one placed in a scene
                // rather than created by TryShow, destroys itself.
                GameObject.Destroy(gameObject);
                Logger.WarnCh("UI", "Invalid transition state, Transition object is not the same as the static instance. destroying self");
            }
            else if (locks.Count == 0)
            {
                // Example: Show gives one lock, its Release drops the count to 0, and on the next
                // LateUpdate Out starts the fade.
                Out();
            }
        }
    }

    /// <summary>
    /// Marks the fade in as finished; Awake sets the same state directly when there is no
    /// auto-playing animation.
    /// </summary>
    public void OnFadedIn()
    {
        Logger.InfoCh("UI", "Transition: Faded IN. is shared instance = " + (instance == this));
        state = TranstionState.FadedIn;
    }

    public void OnFadedOut()
    {
        // Returns early if the object is already destroyed, so a late call does nothing.
        if (!this)
        {
            return;
        }
        Logger.InfoCh("UI", "Transition: Faded OUT. is shared instance = " + (instance == this));

        state = TranstionState.FadedOut;
        GameObject.Destroy(gameObject);
    }

    private void Out(bool instantly = false)
    {
        bool willAnimate = true;

        // if already transitioning out/fadedOut don't play animation again or we get weird FadedOut state
        willAnimate = state != TranstionState.FadingOut;

        state = TranstionState.FadingOut;
        Logger.InfoCh("UI", "Transition: Started Fading OUT, animate: " + willAnimate + ". is shared instance = " + (instance == this));


        if (willAnimate)
        {
            // Objects in hideOnFadeOut are hidden as soon as the fade out begins.
            GameObjectUtils.SetAllActive(false, hideOnFadeOut);
            // With instantly set, or without an Animation or clip, OnFadedOut runs now and
            // destroys the overlay; otherwise the clip plays and the object stays until OnFadedOut
            // is called.
            if (!instantly && FadingAnimation && FadeOutClip)
            {
                FadingAnimation.Play(FadeOutClip.name);
            }
            else
            {
                OnFadedOut();
            }
        }
    }

    public static void SetupLoginButton(bool show)
    {
        Yodo1.Utils.DebugColorG("showL: "+show);
        // When showing, one login button is visible, chosen by ifTencent; when hiding, both are
        // off. Bottom is always set to the inverse of show.
        if (show)
        {
            if(Yodo1SDKLauncher.ifTencent())
            {
                instance.YYBLoginButton.SetActive(show);
                instance.OtherLoginButton.SetActive(!show);
            }
            else
            {
                instance.OtherLoginButton.SetActive(show);
                instance.YYBLoginButton.SetActive(!show);
            }
        }
        else
        {
            instance.OtherLoginButton.SetActive(show);
            instance.YYBLoginButton.SetActive(show);
        }
        
        instance.Bottom.SetActive(!show);
    }
    public void TXYYBQQLogin()
    {
        Yodo1.Utils.DebugColorG("TXYYBQQLogin");
        // This and TXYYBWeiXinLogin both call Login with 0 and differ only in the string argument.
        Yodo1SDKLauncher.Login(0,"1");
    }
    public void TXYYBWeiXinLogin()
    {
        Yodo1.Utils.DebugColorG("TXYYBWeiXinLogin");
        Yodo1SDKLauncher.Login(0,"2");
    }
    public void OtherLogin()
    {
        // Allows at most one login every 3 seconds. Because lastLoginTime starts at 0, calls are
        // ignored until Time.time passes 3; at Time.time 2, 0 < -1 is false.
        if (lastLoginTime < Time.time - 3)
        {
            lastLoginTime = Time.time;
        }
        else
            return;
        Yodo1.Utils.DebugColorG("OtherLogin");
        Yodo1SDKLauncher.Login(0,null);
    }
}
