/*
 * Animates one troop's XP gain on the post-battle screen and keeps its widget over the troop's 3D
 * model. Setup resolves the troop's template and stored XP, picks the progress or max-level panel
 * and arms the ready-time countdown. StartUpdate then lets Update feed the earned XP into the bar
 * at a constant-acceleration speed from ResetSpeed, promoting templates through CheckLevelUp and
 * SetupNextLevelPanel as thresholds are crossed. SkipBar and SpeedUpBar shorten the run; once the
 * bar is done and the per-troop delay has passed, DoFinish or the level-up coroutine raises
 * OnFinishedUpdate. Track must be called before LateUpdate can position the widget.
 */
using System;
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class PostBattleTroopXPGain: MonoBehaviour
{
    private const String COUNTER_SFX = "counter";

    #region Public Properties

    public Troop3DContainer Troop3DContainer { get; set; }

    /// <summary>
    /// Raised by DoFinish when no level-up animation is playing, or by PlayLevelUp when the
    /// animation ends after updating has stopped.
    /// </summary>
    public event Action<PostBattleTroopXPGain> OnFinishedUpdate;

    #endregion

    #region Attributes for each troop
    [SerializeField]
    private UILabel xpLabel;

    [SerializeField]
    private GameObject xpPanel;

    [SerializeField]
    private BarSymbol xpBar;

    [SerializeField]
    private UILabel xpToNextLevel;

    [SerializeField]
    private UILabel upgradeRequired;

    [SerializeField]
    private XPPanel ProgressPanel;

    [SerializeField]
    private XPPanel LevelUpPanel;

    [SerializeField]
    private XPPanel MaxReachedPanel;
    /// <summary>
    /// Whichever of the three panels SetUpPanel last activated; SetBaseXP, SetNewXP and
    /// UpdateProgress write to it.
    /// </summary>
    private XPPanel currentPanel;

    [SerializeField]
    private UILabel readyTimeLabel;
    /// <summary>
    /// Server time at which the troop can be used again; null means no countdown is shown.
    /// </summary>
    private DateTime? readyTime = null;

    private TroopTemplate currentTroopTemplate;
    private TroopTemplate nextTroopTemplate;
    /// <summary>
    /// XP already on the bar toward nextTroopTemplate's requirement.
    /// </summary>
    private int xpCurrent;
    /// <summary>
    /// True while there is XP to animate; once it turns false, Update stops feeding the bar.
    /// </summary>
    private bool showXPDetails = false;

    private Transform TrackingTransform;
    private Camera TrackingCamera;

    #endregion

    private float speedMultiplier = 1.0f;

    /// <summary>
    /// Set by StartUpdate and cleared by Update when the show delay runs out; that true-to-false
    /// change triggers DoFinish.
    /// </summary>
    private bool updating = false;
    private bool levelUpPlaying = false;
    private bool hasAlreadyPlayedLevelUp = false;

    /// <summary>
    /// Earned XP not yet added to the bar.
    /// </summary>
    private int xpLeft;

    private bool xpBarSkip = false;

    /// <summary>
    /// Seconds the widget keeps showing after the bar stops, counted down in Update once the XP
    /// animation is over.
    /// </summary>
    private float timeLeftToShow;

    /// <summary>
    /// Bar speed and its growth per second, both in XP, set by ResetSpeed.
    /// </summary>
    private float acceleration;
    private float speed;

    #region Setup

    /// <summary>
    /// All panels start hidden until Setup chooses one.
    /// </summary>
    void Awake()
    {
        GameObjectUtils.SetActiveIfExists(ProgressPanel, false);
        GameObjectUtils.SetActiveIfExists(LevelUpPanel, false);
        GameObjectUtils.SetActiveIfExists(MaxReachedPanel, false);
    }

    /// <summary>
    /// Resets every per-troop field first, so calling Setup again starts from a clean state.
    /// </summary>
    public void Setup(TroopLevelTO troopLevel, int xpEarned, bool showXP)
    {
        currentTroopTemplate = nextTroopTemplate = null;
        hasAlreadyPlayedLevelUp = false;
        updating = false;
        showXPDetails = showXP;
        xpLeft = xpEarned;
        xpBarSkip = false;
        speedMultiplier = 1.0f;
        readyTime = null;

        // This runs after the templates are cleared, so it sees a null template and sets no ready
        // time here. It clears the label; the ready time is set once the template is known.
        SetReturnTime();

        GameObjectUtils.SetActiveIfExists(ProgressPanel, true);
        GameObjectUtils.SetActiveIfExists(LevelUpPanel, false);
        GameObjectUtils.SetActiveIfExists(MaxReachedPanel, false);
        GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);

        if (showXPDetails && troopLevel != null)
        {
            currentTroopTemplate = Config.Shared.GetTroopById(troopLevel.troopId);

            if (currentTroopTemplate != null)
            {
                SetReturnTime();
                nextTroopTemplate = TroopUtils.GetNextLevel(currentTroopTemplate);
                // May move currentTroopTemplate and nextTroopTemplate forward when the stored XP
                // already covers one or more levels, so the check below sees the resolved levels.
                var initialXp = EnsureXPIsResolved(troopLevel);
                

                // The max panel is shown when there is no further level, the next template has a
                // stage, or the current template is capped. XP details are then turned off, so
                // Update never animates this troop.
                if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null || atMaxLevelCap)
                {

                    SetUpPanel(MaxReachedPanel, currentTroopTemplate, null);
                    xpCurrent = 1;
                    showXPDetails = false;
                }
                else
                {
                    xpCurrent = initialXp;

                    ResetSpeed();

                    SetUpPanel(ProgressPanel, currentTroopTemplate, nextTroopTemplate);
                    if (currentPanel != null)
                    {
                        // Bar baseline as a fraction; for example, 30 of 120 XP gives 0.25.
                        currentPanel.SetBaseXP(xpCurrent / (float)nextTroopTemplate.xpRequired);
                    }
                    // Draws the first bar state with the target already marked.
                    UpdateProgress();

                }
            }
            else
            {
                // An unknown troop id leaves every panel hidden.
                SetUpPanel(null, null, null);
            }
        }
        else
        {
            SetUpPanel(null, null, null);
        }
    }

    /// <summary>
    /// Returns 0 at max level. Otherwise it takes whole levels out of the stored XP; for example,
    /// 150 XP against a next level needing 100 leaves 50 and advances both templates one level.
    /// </summary>
    private int EnsureXPIsResolved(TroopLevelTO troopLevel)
    {
        int xp = troopLevel.xp;

        if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null || atMaxLevelCap)
        {
            return 0;
        }

        while (nextTroopTemplate != null && xp >= nextTroopTemplate.xpRequired)
        {
            xp -= nextTroopTemplate.xpRequired;

            currentTroopTemplate = nextTroopTemplate;
            nextTroopTemplate = TroopUtils.GetNextLevel(currentTroopTemplate);
        }

        return xp;
    }

    /// <summary>
    /// Reads the profile's level for the troop and calls Setup with no earned XP and showXP false.
    /// That takes the last branch of Setup, which hides every panel.
    /// </summary>
    public void Setup(TroopTemplate troop)
    {
        TroopLevelTO levelTO = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troop.id, true, true);
        Setup(levelTO, 0, false);
    }


    /// <summary>
    /// Hides all three panels, then activates the given one only when both it and the template are
    /// non-null, making it currentPanel. For a capped troop the upgrade label reads "At max level";
    /// otherwise it is shown only when a next level exists.
    /// </summary>
    public void SetUpPanel(XPPanel panel, TroopTemplate troopTemplate, TroopTemplate nextTroopTemplate)
    {
        GameObjectUtils.SetActiveIfExists(ProgressPanel, false);
        GameObjectUtils.SetActiveIfExists(LevelUpPanel, false);
        GameObjectUtils.SetActiveIfExists(MaxReachedPanel, false);

        if (panel != null && troopTemplate != null)
        {
            panel.SetTroopTemplate(troopTemplate);
            if (nextTroopTemplate != null && ! atMaxLevelCap) 
            {
                panel.SetNextLevel(nextTroopTemplate.level);
            }
            panel.gameObject.SetActive(true);
            currentPanel = panel;
            if (TroopUtils.IsTroopAtMaxLevelCap(troopTemplate))
            {
                GameObjectUtils.SetActiveIfExists(upgradeRequired, true);
                upgradeRequired.text = Lang.Tran("troopxp-atmaxlevel", "At max level");
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(upgradeRequired, (TroopUtils.GetNextLevel(troopTemplate) == null) ? false : true);
                upgradeRequired.text = Lang.Tran("troopxp-upgraderequired");
            }
        }
    }

    /// <summary>
    /// False when there is no current template.
    /// </summary>
    bool atMaxLevelCap
    {
        get
        {
            return (currentTroopTemplate != null && TroopUtils.IsTroopAtMaxLevelCap(currentTroopTemplate));
        }
    }

    #endregion
 
    #region During Playback

    /// <summary>
    /// With nothing to animate, the finish runs at once; otherwise Update takes the skip path on
    /// its next frame.
    /// </summary>
    public void SkipBar()
    {
        xpBarSkip = true;

        if (!showXPDetails)
        {
            DoFinish();
        }
    }

    /// <summary>
    /// Also restarts the post-bar delay with the given cooldown, without finishing at once.
    /// </summary>
    public void SkipBar(float changeCooldown)
    {
        xpBarSkip = true;
        timeLeftToShow = changeCooldown;
    }

    /// <summary>
    /// Sets the multiplier that Update applies to the speed on each frame.
    /// </summary>
    public void SpeedUpBar()
    {
        speedMultiplier = GameFeatures.Instance.XPBar_FastForwardSpeedMultiplier;

        if (!showXPDetails)
        {
            DoFinish();
        }
    }

    private void Update()
    {
        if (readyTimeLabel != null)
        {
            if(readyTime != null)
            {
                // Counts down against server time on each frame; once it reaches zero, the time
                // and label are cleared.
                TimeSpan timeLeft = readyTime.Value - ServerTime.Instance.GetCurrentTime();

                if (timeLeft > TimeSpan.Zero)
                {
                    readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(timeLeft, string.Empty, false);
                    GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
                }
                else 
                {
                    readyTime = null;
                    readyTimeLabel.text = string.Empty;
                    GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
                }
            }
        }
            
        var wasUpdating = updating;
        // The bar animates only while updating, with details on and a next level that has no
        // stage, needs more than 0 XP and is not capped. Any other case goes to the delay
        // branches.
        if (updating && showXPDetails && nextTroopTemplate != null && nextTroopTemplate.troopStage == null && nextTroopTemplate.xpRequired > 0 && ! atMaxLevelCap)
        {
            if (xpLeft > 0 )
            {
                bool levelledUp = false;

                if (xpBarSkip)
                {
                    levelledUp = SkipBarToTheEnd();
                }
                else
                {
                    // Time for some damn physics. 
                    // Formula for a straight line acceleration is n = 0.5att
                    // n is the movement, a is the acceleration, t is time
                    // Its easier maths to calculate the slowdown time by inverting that formula 
                    // such that t = sqrt(2n/a).

                    speed += acceleration * Time.deltaTime;
                    speed *= speedMultiplier;

                    // At least 1 XP moves per frame, so the bar never stalls, even at zero speed.
                    var frame = Mathf.Max(Mathf.RoundToInt(speed * Time.deltaTime), 1);

                    xpLeft -= frame;

                    if (xpLeft < 0)
                    {
                        // Overshoot is given back. With 3 XP left and a 5 XP step, xpLeft goes to
                        // -2, so the step becomes 3 and xpLeft becomes 0.
                        frame += xpLeft;
                        xpLeft = 0;
                    }

                    xpCurrent += frame;
                    if (xpCurrent > nextTroopTemplate.xpRequired)
                    {
                        // XP past the threshold returns to xpLeft and xpCurrent is capped. For
                        // example, 95 of 100 plus a 10 XP step gives 105, so 5 goes back to xpLeft
                        // and the bar sits at 100; CheckLevelUp then starts the next level from 0.
                        xpLeft += xpCurrent - nextTroopTemplate.xpRequired;
                    }
                    xpCurrent = xpCurrent <= nextTroopTemplate.xpRequired ? xpCurrent : nextTroopTemplate.xpRequired;

                    levelledUp = CheckLevelUp();
                    UpdateProgress();
                }

                if (xpToNextLevel != null && nextTroopTemplate != null)
                {
                    int nextRank = nextTroopTemplate.xpRequired - xpCurrent;
                    xpToNextLevel.text = Lang.Tran("xp-left-to-next-level", "amount", nextRank.ToString(), "[amount] XP TO NEXT LEVEL");
                }

                if (levelledUp)
                {
                    TriggerLevelUpEffect();
                }
            }
            else // XP Transition Ended
            {
                // All earned XP is on the bar; turning details off sends later frames into the
                // delay countdown.
                StopSFX();
                showXPDetails = false;
            }
        }
        else if(timeLeftToShow < 0)
        {
            updating = false;
        }
        else
        {
            timeLeftToShow -= Time.deltaTime;
        }


        // Only the frame where updating turns from true to false finishes, so this path calls
        // DoFinish once per StartUpdate.
        if (wasUpdating != updating && !updating)
        {
            DoFinish();    
        }
    }

    public void DoFinish()
    {
        StopSFX();

        if(!levelUpPlaying && OnFinishedUpdate != null)
        {
            OnFinishedUpdate(this);
        }
    }

    void SetReturnTime()
    {
        // Sets the ready time only when return times are enabled and the troop cannot yet be used.
        // The label is always cleared and hidden here, and Update shows it on the next frame if a
        // time was set.
        if (currentTroopTemplate != null && TroopReturnTimeUtil.IsReturnTimeEnabled() && !TroopReturnTimeUtil.CanTroopBeUsed(currentTroopTemplate.troopUpgradePath))
        {
            readyTime = ServerTime.Instance.GetCurrentTime() + TroopReturnTimeUtil.TimeRemainingForTroop(currentTroopTemplate.troopUpgradePath);
        }
        if (readyTimeLabel != null)
        {  
            readyTimeLabel.text = string.Empty;
            GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
        }
    }

    private void UpdateProgress()
    {
        if (currentPanel != null && nextTroopTemplate != null && !atMaxLevelCap)
        {
            // The target mark is capped at the requirement. For example, 40 on the bar with 80 to
            // come and 100 needed shows 40 with a target of 100.
            var xp = Mathf.Min(nextTroopTemplate.xpRequired, xpCurrent + xpLeft);
            currentPanel.SetNewXP(xpCurrent, nextTroopTemplate.xpRequired, xp);
        }
    }

    public virtual void Track(Troop3DContainer troop3dContainer, Camera camera)
    {
        Troop3DContainer = troop3dContainer;
        TrackingTransform = troop3dContainer.transform;
        TrackingCamera = camera;
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the widget follows the troop's position
    /// for that frame.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (TrackingTransform != null && TrackingCamera != null)
        {
            transform.position = TileViewUtils.UIPositionFromView(TrackingCamera,
                                                                  TrackingTransform.position, transform);
        }
    }

    public void StartUpdate()
    {
        // Arms the delay that Update counts down after the bar finishes.
        timeLeftToShow = GameFeatures.Instance.PostBattle_DelayForEachTroop;
        updating = true;

        if (showXPDetails)
        {
            StartSFX();
        }
    }

    /// <summary>
    /// At the threshold, promotes to the next level. Reaching max sets the bar to 1, drops the
    /// remaining XP and returns false, so no level-up effect plays. Otherwise it keeps the surplus
    /// XP, recomputes the speed and returns true.
    /// </summary>
    bool CheckLevelUp()
    {
        int nextUpgradeAmount = xpCurrent - nextTroopTemplate.xpRequired;
        if (nextUpgradeAmount >= 0)
        {
            if (SetupNextLevelPanel())
            {
                xpCurrent = 1;
                xpLeft = 0;
                return false;
            }

            xpCurrent = nextUpgradeAmount;

            ResetSpeed();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves one level up. Returns true after showing the max panel when no usable next level
    /// follows; otherwise shows the level-up panel and returns false.
    /// </summary>
    bool SetupNextLevelPanel()
    {
        currentTroopTemplate = nextTroopTemplate;
        nextTroopTemplate = TroopUtils.GetNextLevel(nextTroopTemplate);

        if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null || atMaxLevelCap)
        {
            SetUpPanel(MaxReachedPanel, currentTroopTemplate, null);
            return true;
        }
        else
        {
            SetUpPanel(LevelUpPanel, currentTroopTemplate, nextTroopTemplate);
            return false;
        }
    }

    void TriggerLevelUpEffect()
    {
        if (Troop3DContainer != null)
        {
            var switcher = Troop3DContainer.GetComponent<TroopSelectorVfxSwitcher>();
            if (switcher != null)
            {
                switcher.TriggerLevelUpEffect();
            }

            // The VFX and sound fire on every level-up, but the level-up animation coroutine
            // starts only once per Setup.
            if (!hasAlreadyPlayedLevelUp)
            {
                hasAlreadyPlayedLevelUp = true;
                StartCoroutine(PlayLevelUp());
            }
        }
        Sound.PostEvent(TroopUtils.UPGRADE_SFX, null, false);
    }

    IEnumerator PlayLevelUp()
    {
        // While this is true, DoFinish holds back OnFinishedUpdate; the coroutine raises it
        // instead after the animation length, if updating has stopped.
        levelUpPlaying = true;
        Troop3DContainer.PlayLevelledUp();

        yield return new WaitForSeconds(GameFeatures.Instance.PostBattle_LevelUpAnimationLength);
        levelUpPlaying = false;
        if (!updating && OnFinishedUpdate != null)
        {
            OnFinishedUpdate(this);
        }
    }

    /// <summary>
    /// Applies all remaining XP at once. For example, 80 on the bar plus 150 left, with levels
    /// needing 100 then 200, gives 230; one level up leaves 130, and the bar shows 130 of 200.
    /// Reaching max sets the amount to 0, and only non-max levels count as levelled up.
    /// </summary>
    bool SkipBarToTheEnd()
    {
        bool levelledUp = false;

        int nextUpgradeAmount = xpCurrent + xpLeft;

        while (nextTroopTemplate != null && nextUpgradeAmount >= nextTroopTemplate.xpRequired)
        {
            nextUpgradeAmount -= nextTroopTemplate.xpRequired;

            if (SetupNextLevelPanel())
            {
                nextUpgradeAmount = 0;
            }
            else
            {
                levelledUp = true;
            }
        }

        if (currentPanel != null && nextTroopTemplate != null)
        {
            currentPanel.SetNewXP(nextUpgradeAmount, nextTroopTemplate.xpRequired, nextUpgradeAmount);
        }

        xpCurrent = nextUpgradeAmount;
        xpLeft = 0;
        showXPDetails = false;
        StopSFX();
        return levelledUp;
    }

    /// This sets the speed and acceleration from the initial starting position to the next level up.
    /// This ensures that the total time taken to go from start to the end is the same regardless of
    /// how otherwise would take longer if you started halfway through. This is because we assume
    /// constant acceleration, we work out a speed to calculate backwards when the speed would be
    /// zero if it were to contine to draw xp from what is currently in the emitter. 
    /// We can then invert this speed for increasing when player levels up.
    void ResetSpeed()
    {
        // Acceleration is chosen so a bar filled from 0 reaches maxXp in XPBar_TimeToFillBar
        // seconds (n = 0.5at², so a = 2n/t²).
        int maxXp = nextTroopTemplate.xpRequired;
        acceleration = (2f * maxXp) / (GameFeatures.Instance.XPBar_TimeToFillBar * GameFeatures.Instance.XPBar_TimeToFillBar);
        
        // For a part-filled bar, t is the time to reach xpCurrent from 0, and the speed is
        // xpCurrent/t. For example, maxXp 100 with a 2 s fill gives a = 50, and 25 XP gives t = 1
        // and speed 25. An empty bar starts at speed 0.
        var t = Mathf.Sqrt(2f * xpCurrent / acceleration);
        speed = t > 0f ? xpCurrent / t : 0f;
    }
    #endregion

    /// <summary>
    /// Starts the looping counter sound; StopSFX stops it using the same event name.
    /// </summary>
    private void StartSFX()
    {
        Sound.PostEvent(COUNTER_SFX, null, false);
    }

    private void StopSFX()
    {
        Sound.PostStopEvent(COUNTER_SFX, null);
    }
}
