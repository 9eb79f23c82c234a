/*
 * Shows an event-points total on a sprite and label pair, with the icon taken from the currently
 * visible points event each time the object is enabled. Callers set the value through SetAmount,
 * either at once or by tweening DisplayedAmount toward it. When AutomaticallyUpdateFromProfile is
 * set, Start binds the session profile. Each later change to that profile's event points then
 * plays an animated update. OnDestroy kills any running tween and drops the profile subscription.
 */
using com.torvinex.wolf.liveconfig;
using Holoville.HOTween;

using UnityEngine;

public class EventPointsAmountSymbol : MonoBehaviour, Symbolic
{
    [SerializeField]
    UISprite InternalSprite;

    [SerializeField]
    UILabel InternalLabel;

    [SerializeField]
    bool AutomaticallyUpdateFromProfile;

    Tweener tweener;

    UserProfile autoUpdatingProfile;

    int _amount;
    /// <summary>
    /// Target value. Only SetAmount and the profile path change it, and the label shows
    /// DisplayedAmount instead.
    /// </summary>
    public int Amount
    {
        get { return _amount; }
        private set
        {
            if (value != _amount)
            {
                _amount = value;
            }
        }
    }

    void OnEnable()
    {
        var current = Config.LiveHandle.GetCurrentVisiblePointsEvent();
        if (current != null && InternalSprite != null)
        {
            LiveConfigUtils.LoadIcon(current.pointsVisual, InternalSprite, true);
        }
    }

    void Start()
    {
        // Skips binding if a profile was already attached from outside before Start ran.
        if (AutomaticallyUpdateFromProfile && autoUpdatingProfile == null && Session.HasProfile)
        {
            AutoUpdateFromProfile(Session.Instance.Profile);
        }
    }

    void StopTween()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    /// <summary>
    /// With animated set, DisplayedAmount is tweened from its current number to value with a quad
    /// ease-out over the configured resource animation time. Otherwise the label jumps straight to
    /// value.
    /// </summary>
    public void SetAmount(int value, bool animated = false)
    {
        // Kills the previous tween first, so a second call can't leave two tweens writing the same
        // property.
        StopTween();

        Amount = value;

        if (animated)
        {
            HOTween.Kill(this);
            TweenParms parms = new TweenParms();
            // Tweens the property by name, so every tween step goes through the DisplayedAmount
            // setter and refreshes the label.
            parms.NewProp("DisplayedAmount", Amount);
            parms.Ease(EaseType.EaseOutQuad);

            tweener = HOTween.To(this,
                Config.UIConfig.resourceAnimation,
                parms);
        }
        else
        {
            DisplayedAmount = value;
        }
    }

    int displayedAmount;
    /// <summary>
    /// Every write, including each tween step, reformats the label at once.
    /// </summary>
    public int DisplayedAmount
    {
        get { return displayedAmount; }
        set
        {
            displayedAmount = value;
            UpdateLabelsInternal();
        }
    }

   
    void UpdateLabelsInternal()
        {
        if (InternalLabel)
        {
            // Adds thousands separators to the number, e.g. 1234567 becomes "1,234,567".
            var value = StringUtils.AddCommasToNumber(displayedAmount);
            InternalLabel.text = value;
            InternalLabel.gameObject.SetActive(true);
           }
        }

    /// <summary>
    /// Moves the Changed subscription from the old profile to the new one and shows the new total
    /// without animation. Passing null only unsubscribes.
    /// </summary>
    public void AutoUpdateFromProfile(UserProfile profile)
    {
        if (autoUpdatingProfile != null)
        {
            autoUpdatingProfile.EventPoints.Changed -= AutoUpdateProfileOnPointsChanged;
        }
        autoUpdatingProfile = profile;
        if (autoUpdatingProfile != null)
        {
            autoUpdatingProfile.EventPoints.Changed += AutoUpdateProfileOnPointsChanged;
            UpdateForAutoProfile(false);
        }
    }

    /// <summary>
    /// The delta is ignored; the full total is re-read from the profile.
    /// </summary>
    void AutoUpdateProfileOnPointsChanged(int delta)
    {
        UpdateForAutoProfile(true);
    }

    void UpdateForAutoProfile(bool animated)
    {
        // The Unity bool check turns false once this component is destroyed, so a late Changed
        // event won't touch dead widgets.
        if (this && autoUpdatingProfile != null)
        {
            var pending = this.autoUpdatingProfile.EventPoints.eventPoints;
            SetAmount(pending, animated);
        }
    }

    public void OnDestroy()
    {
        StopTween();
        // Unsubscribes from the profile so it no longer holds a reference to this destroyed
        // component.
        AutoUpdateFromProfile(null);
    }

}
