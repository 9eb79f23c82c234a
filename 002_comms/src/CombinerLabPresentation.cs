/*
 * Drives the combiner lab screen. It tracks which of the player's combiners is shown, and hands
 * rank and level sub-presentations a back-reference so they read that same combiner. Call Init
 * after construction: it picks the first combiner and subscribes to profile updates, and Dispose
 * undoes that subscription and disposes both children. Changes of the shown combiner are announced
 * through CombinerUpdated. The argument is true when the player switched combiners with the arrows
 * and false when it was an initial pick or a refresh of the same combiner. The remaining methods
 * place the 3D view, camera rotator and background, and compute the crystal cost of skipping
 * timers.
 */
using System;
using com.torvinex.wolf.config;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

public class CombinerLabPresentation : BasePresentation
{
    /// <summary>
    /// Raised with true after arrow navigation and false after the initial pick or an in-place
    /// update; the rank presentation's event forwards its subscriptions here.
    /// </summary>
    public event Action<bool> CombinerUpdated;
    public ICombiner CurrentCombiner { get; private set; }
    public CombinerLabRankPresentation RankPresentation { get; private set; }
    public CombinerLabLevelPresentation LevelPresentation { get; private set; }
    /// <summary>
    /// Both children get this instance as their source of CurrentCombiner before anything else
    /// touches them, and closing either one closes this screen too.
    /// </summary>
    public CombinerLabPresentation()
    {
        RankPresentation = ViewFactory.Create<CombinerLabRankPresentation>();
        RankPresentation.CombinerLabPresentation = this;
        RankPresentation.Close += DoClose;

        LevelPresentation = ViewFactory.Create<CombinerLabLevelPresentation>();
        LevelPresentation.CombinerLabPresentation = this;
        LevelPresentation.Close += DoClose;
    }
    public override UnityAsset GetDialogAssetFromConfig(GameConfig config)
    {
        return config.uiConfig.combinerLabDialog;
    }

    /// <summary>
    /// Preloads the one asset picked from the config's team screen background id, passing progress
    /// to onProgress.
    /// </summary>
    public Coroutine Preload(Action<float, float, string> onProgress)
    {
        return ResourceLoader.PreloadBySingleAssetId(config => config.uiConfig.teamScreenBackground_id, onProgress);
    }

    public UnityAsset GetBackgroundPrefab (GameConfig config)
    {
        return config.uiConfig.combinerLabBackground;
    }

    /// <summary>
    /// Without a profile nothing is selected or subscribed, so CurrentCombiner stays null and the
    /// null-guarded members return empty results.
    /// </summary>
    public void Init ()
    {
        if (UserProfile != null)
        {
            SetCurrentCombiner ();
            UserProfile.Combiners.OnCombinerUpdated += HandlePlayerCombinerUpdated;
        }
    }

    public override void Dispose ()
    {
        base.Dispose ();
        if (RankPresentation != null)
        {
            RankPresentation.Dispose();
        }
        if (LevelPresentation != null)
        {
            LevelPresentation.Dispose();
        }
        if (UserProfile != null)
        {
            UserProfile.Combiners.OnCombinerUpdated -= HandlePlayerCombinerUpdated;
        }
    }

    /// <summary>
    /// Does nothing unless both the rotator and the lab view exist; dragging pauses the view's
    /// camera animation and releasing resumes it.
    /// </summary>
    public void SetViewRotator (CombinerViewRotater viewRotater)
    {
        CombinerLabView view = CombinerLabView.InstanceAsCombinerView;
        if (viewRotater && view)
        {
            viewRotater.targetDistance = GameFeatures.Instance.TeamScreen_combinerInitialTargetDistance;
            viewRotater.minTargetDistance = GameFeatures.Instance.TeamScreen_combinerMinTargetDistance;
            viewRotater.maxTargetDistance = GameFeatures.Instance.TeamScreen_combinerMaxTargetDistance;
            viewRotater.Setup (view.Camera.transform, view.TroopContainer.transform, true);
            viewRotater.OnDragStart += view.DisableCameraAnimation;
            viewRotater.OnDragStop += view.EnableCameraAnimation;
        }
    }

    /// <summary>
    /// An existing background is only slid to its central position over 0.5; a newly created one
    /// also needs the 3D combiner placed into it.
    /// </summary>
    public void SetUpBackground ()
    {
        if(DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.AnimateToCentralPosition (0.5f);
        }
        else
        {
            DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Ensure (GetBackgroundPrefab, true);
            Setup3DCombiner ();
        }
    }

    public void UpdateState ()
    {
        CombinerLabView view = CombinerLabView.InstanceAsCombinerView;
        if (view)
        {
            view.UpdateState();
        }
    }

    /// <summary>
    /// Needs both the lab view and a selected combiner, otherwise it is a no-op; holographic
    /// display follows the combiner's own flag.
    /// </summary>
    public void Setup3DCombiner ()
    {
        CombinerLabView view = CombinerLabView.InstanceAsCombinerView;
        if (view != null && CurrentCombiner != null)
        {
            view.SetupCentralPosition ();
            view.SetCombiner (CurrentCombiner, CurrentCombiner.ShouldBeHolographicInBackground);
        }
    }

    /// <summary>
    /// If the profile has no first combiner, CurrentCombiner keeps its previous value and no event
    /// fires.
    /// </summary>
    void SetCurrentCombiner ()
    {
        IPlayerCombiners combiners = UserProfile.Combiners;
        if (combiners.FirstCombiner != null)
        {
            CurrentCombiner = combiners.FirstCombiner;
            if (CombinerUpdated != null)
            {
                CombinerUpdated (false);
            }
        }
    }

    /// <summary>
    /// Only updates to the combiner on display raise CombinerUpdated; updates to other combiners
    /// are ignored.
    /// </summary>
    void HandlePlayerCombinerUpdated (ICombiner updatedCombiner)
    {
        if (this != null && updatedCombiner != null && updatedCombiner == CurrentCombiner)
        {
            if (CombinerUpdated != null)
            {
                CombinerUpdated (false);
            }
        }
    }

    /// <summary>
    /// Returns null with no combiner; the name key is also its own fallback text when no
    /// translation exists.
    /// </summary>
    public string CombinerName
    {
        get
        {
            if (CurrentCombiner == null)
            {
                return null;
            }
            string key = EntityTemplateCommonUtils.GetName (CurrentCombiner.LevelTemplate);
            return Lang.Tran (key, key);
        }
    }

    public int StarRating
    {
        get
        {
            return CurrentCombiner.GetStarRating();
        }
    }

    /// <summary>
    /// True only for a positive remaining time whose crystal cost is above zero; expired or
    /// negative spans can't be skipped.
    /// </summary>
    bool CanSkipWithTime (TimeSpan timeLeft)
    {
        bool ret = false;
        if (timeLeft.TotalSeconds > 0)
        {
            int cost = TimeCost.GetCostForTime (timeLeft);
            ret = cost > 0;
        }
        return ret;
    }

    /// <summary>
    /// Cached single-entry cost array, reused by SkipTimeCost.
    /// </summary>
    Resource[] skipUnlockTimeCosts;
    /// <summary>
    /// When skippable, returns the same cached array each time with its amount overwritten, so an
    /// array kept from an earlier call changes too; otherwise a fresh array costing zero crystals
    /// is returned.
    /// </summary>
    public Resource[] SkipTimeCost (TimeSpan timeLeft)
    {
        if (CanSkipWithTime (timeLeft))
        {
            if (skipUnlockTimeCosts == null)
            {
                skipUnlockTimeCosts = new Resource[]
                    {
                        new Resource ()
                        {
                            type = ResourceType.CRYSTALS
                        }
                };
            }

            int cost = TimeCost.GetCostForTime (timeLeft);
            skipUnlockTimeCosts [0].amount = cost;
            return skipUnlockTimeCosts;
        }

        return new Resource[]
        {
            new Resource()
            {
                type = ResourceType.CRYSTALS,
                amount = 0
            }
        };
    }

    /// <summary>
    /// Remaining time until the given moment by server time; it is negative once that moment has
    /// passed, and null when no finish time is given.
    /// </summary>
    public TimeSpan? TimeLeft (DateTime? timerOperationFinishAt)
    {
        if (timerOperationFinishAt.HasValue)
        {
            return timerOperationFinishAt.Value.Subtract (ServerTime.Instance.GetCurrentTime ());
        }
        return null;
    }

    public void RightArrow ()
    {
        SetNewCombiner (true);
    }

    public void LeftArrow ()
    {
        SetNewCombiner (false);
    }

    /// <summary>
    /// Splits the 3D model apart while a level-up or rank-up is running and joins it otherwise; if
    /// the view already matches the state, nothing happens.
    /// </summary>
    public void CombineInView ()
    {
        CombinerLabView view = CombinerLabView.InstanceAsCombinerView;
        if (CurrentCombiner != null && view)
        {
            if (view.Combined && (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp || CurrentCombiner.RankUpStatus == Combiner.RankUpState.RankingUp))
            {
                view.Decombine ();
            }
            else if (!view.Combined && CurrentCombiner.LevelUpStatus != Combiner.LevelUpState.LevelingUp && CurrentCombiner.RankUpStatus != Combiner.RankUpState.RankingUp)
            {
                view.Combine ();
            }
        }
    }

    public CombinerDetailDialog ShowCombinerDetailDialog
    {
        get
        {
            return CombinerDetailDialog.Show (CurrentCombiner);
        }
    }

    /// <summary>
    /// Only an unlocked combiner can enter 360 mode.
    /// </summary>
    public bool CanGoTo360Mode()
    {
        return CurrentCombiner != null && CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked;
    }

    public void GetMoreBots()
    {
        SceneTransitions.GoToCrystalShop(string.Empty);
    }

    /// <summary>
    /// The profile picks the neighbour of the current combiner in the chosen direction; a null
    /// answer leaves the selection unchanged and raises nothing.
    /// </summary>
    public void SetNewCombiner (bool next)
    {
        ICombiner newCombiner = UserProfile.Combiners.GetCombiner (CurrentCombiner, next);
        if (newCombiner != null)
        {
            CurrentCombiner = newCombiner;
            if (CombinerUpdated != null)
            {
                CombinerUpdated (true);
            }
        }
    }

    public bool HasMultipleCombiners()
    {
        return UserProfile.Combiners.Combiners.Count > 1;
    }

    public ICombiner UpgradingCombiner
    {
        get
        {
            return UserProfile.Combiners.UpgradingCombiner;
        }
    }
}
