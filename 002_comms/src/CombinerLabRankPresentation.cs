/*
 * Builds the rank-up and unlock panel of the combiner lab for whichever combiner the parent
 * presentation currently shows. Every member reads CurrentCombiner through the parent, so
 * CombinerLabPresentation must be set before use. The values it derives are the button text, the
 * button requirements, costs, timers, technique availability and required troops, all from the
 * combiner's unlock, level-up and rank-up states. Clicks are routed in a fixed priority: skipping
 * a running timer, then unlocking, then ranking up. Each action pays through Requirements and, on
 * success, enqueues a matching command.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

public class CombinerLabRankPresentation : BasePresentation
{
    /// <summary>
    /// Subscriptions are stored on the parent's event, so the parent must be assigned before adding
    /// or removing handlers.
    /// </summary>
    public event Action<bool> CombinerUpdated
    {
        add
        {
            CombinerLabPresentation.CombinerUpdated += value;
        }
        remove
        {
            CombinerLabPresentation.CombinerUpdated -= value;
        }
    }

    public CombinerLabPresentation CombinerLabPresentation { private get; set; }

    /// <summary>
    /// Refreshes the combiner's state first, then finishes a completed rank-up or completes an
    /// unlock whose timer is done, preferring the rank-up if both apply.
    /// </summary>
    public void CheckIfReadyToUpdateState ()
    {
        CurrentCombiner.CheckIfReadyToUpdateState ();
        if (CurrentCombiner.RankUpStatus == Combiner.RankUpState.ReadyToComplete)
        {
            FinishRankUpCombinerCommand.CreateAndEnqueue (CurrentCombiner);
        }
        else if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.CanCompleteUnlock)
        {
            PayToSkipUnlockCombinerCommand.CreateAndEnqueue (CurrentCombiner.LevelTO);
        }
    }

    public ICombiner CurrentCombiner
    {
        get
        {
            return CombinerLabPresentation.CurrentCombiner;
        }
    }

    public DateTime UnlockTime
    {
        get
        {
            return DateUtils.UnixTimeStampToDateTime (CurrentCombiner.LevelTO.willUnlockAtTime);
        }
    }

    /// <summary>
    /// Only an unlocked combiner with no rank-up state set offers getting more bots.
    /// </summary>
    public bool CanGetMoreBots
    {
        get
        {
            return CurrentCombiner.RankUpStatus == Combiner.RankUpState.None &&
                    CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked;
        }
    }

    public struct CombinerMemberDisplay
    {
        public TroopUpgradePath upgradePath;
        public bool IsLocked;
    }

    public struct TechniquePresentation
    {
        public TechniqueTemplate Template;
        public bool IsAvailable;
    }

    /// <summary>
    /// Lists every technique of the highest star level, marking as available only the first N,
    /// where N is the technique count of the current star level, and only while unlocked. For
    /// example, with 4 techniques at max stars and 2 at the current rating, entries 0 and 1 are
    /// available and 2 and 3 are not. A rating with no matching star level makes all unavailable.
    /// The last star level is read directly, so starLevels must not be empty.
    /// </summary>
    public TechniquePresentation[] GetTechniques ()
    {
        CombinerIdentity combinerIdentity = CurrentCombiner.IdentityTemplate;
        CombinerStarLevelTemplate currentTemplate = ArrayUtils.Find (combinerIdentity.starLevels, s => s.stars == CurrentCombiner.GetStarRating ());
        int numStarTechniques = currentTemplate == null ? 0 : currentTemplate.techniques.Length;
        CombinerStarLevelTemplate lastStarLevel = combinerIdentity.starLevels[combinerIdentity.starLevels.Length - 1];
        TechniquePresentation[] techniques = new TechniquePresentation[lastStarLevel.techniques.Length];
        var unlocked = CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked;
        for(int i = 0; i<lastStarLevel.techniques.Length; i++)
        {
            techniques[i].IsAvailable = i >= numStarTechniques ? false : unlocked;
            techniques[i].Template = lastStarLevel.techniques[i];
        }

        return techniques;
    }

    public CombinerMemberDisplay[] GetCombinerMemberDisplay ()
    {
        TroopIdentityTemplate[] requiredIdentities = CurrentCombiner.IdentityTemplate.requiredTroopIdentities;

        // A null identity list gives an empty array rather than failing.
        CombinerMemberDisplay[] displays = new CombinerMemberDisplay[requiredIdentities == null ? 0 : requiredIdentities.Length];

        // Unlocked combiners show the troops needed for their next star level, falling back to the
        // current rating at max; locked ones show their current rating.
        int showingStarRank = CurrentCombiner.GetStarRating ();
        if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked)
        {
            showingStarRank = CurrentCombiner.GetNextStarLevelTemplate () == null ? showingStarRank : CurrentCombiner.GetNextStarLevelTemplate ().stars;
        }
        // A zero rating, as before any rank, is replaced by the lowest defined star level, or 0 if
        // none exists.
        if (showingStarRank <= 0)
        {
            CombinerStarLevelTemplate minimumStarLevelTemplate = CombinerUtils.GetMinStarLevelTemplate (CurrentCombiner.IdentityTemplate);
            showingStarRank = minimumStarLevelTemplate == null ? 0 : minimumStarLevelTemplate.stars;
        }

        for (int i = 0; requiredIdentities != null && i < requiredIdentities.Length; i++)
        {
            TroopIdentityTemplate requiredTroop = requiredIdentities [i];
            CombinerMemberDisplay display = new CombinerMemberDisplay ();
            TroopUpgradePath currentUpgradePath = CurrentCombiner.GetCurrentTroopUpgradePath (requiredTroop);
            TroopUpgradePath upgradePath = TroopUtils.GetMinimumUpgradePath (requiredTroop, showingStarRank);
            // A troop already at or above the stars required for the shown rank is displayed with
            // its own path as unlocked. Otherwise the required minimum path is shown as locked;
            // e.g. at rank 3 needing 3 troop stars, a 2-star troop shows the 3-star path locked.
            if (currentUpgradePath != null && currentUpgradePath.troopStars >= upgradePath.troopStars)
            {
                display.upgradePath = currentUpgradePath;
                display.IsLocked = false;
            }
            else
            {
                display.upgradePath = upgradePath;
                display.IsLocked = true;
            }
            displays [i] = display;
        }

        return displays;
    }

    /// <summary>
    /// False whenever the identity has no unlock time. Otherwise it is true for locked or
    /// unlockable combiners, and for unlocked ones that are not leveling and have no rank-up state
    /// set or could start one.
    /// </summary>
    public bool ShowPotentialTime
    {
        get
        {
            if (CurrentCombiner.IdentityTemplate.unlockTimeInSeconds <= 0)
            {
                return false;
            }
            bool lockedState = CurrentCombiner.UnlockStatus == Combiner.UnlockState.CanBeUnlocked ||
                                CurrentCombiner.UnlockStatus == Combiner.UnlockState.Locked;
            bool unlockedState = CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked &&
                                CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.None;
            bool rankupingState = CurrentCombiner.RankUpStatus == Combiner.RankUpState.CouldStartRankUp ||
                                CurrentCombiner.RankUpStatus == Combiner.RankUpState.None;
            return lockedState || (unlockedState && rankupingState);
        }
    }

    /// <summary>
    /// Unlocked combiners with no level-up in progress show the next level's upgrade time. With a
    /// level-up running, an active rank-up state shows 0 and otherwise the next star level's
    /// rank-up time. Combiners that aren't unlocked show the unlock time.
    /// </summary>
    public string PotentialTimeString
    {
        get
        {
            int potentialSeconds;
            if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked)
            {
                if (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.None)
                {
                    potentialSeconds = CurrentCombiner.GetNextLevelTemplate().upgradeSecs;
                }
                else if (CurrentCombiner.RankUpStatus != Combiner.RankUpState.None &&
                            CurrentCombiner.RankUpStatus != Combiner.RankUpState.CouldStartRankUp)
                {
                    potentialSeconds = 0;
                }
                else
                {
                    potentialSeconds = CurrentCombiner.GetNextStarLevelTemplate().rankUpTimeSeconds;
                }
            }
            else
            {
                potentialSeconds = CurrentCombiner.IdentityTemplate.unlockTimeInSeconds;
            }

            return DateUtils.CreateFriendlyTimeSpanString (potentialSeconds, string.Empty);
        }
    }

    /// <summary>
    /// A running timer takes precedence and shows the crystal skip cost, or null if there is no
    /// finish time. Otherwise, non-unlocked combiners show unlock costs and unlocked ones the next
    /// star level's costs, which are null at max rank.
    /// </summary>
    public Resource[] ShowOperationCosts
    {
        get
        {
            if (HaveTimerOperation)
            {
                TimeSpan? timeLeft = CombinerLabPresentation.TimeLeft (TimerOperationFinishAt);
                return timeLeft.HasValue == false ? null : CombinerLabPresentation.SkipTimeCost (timeLeft.Value);
            }
            else if (CurrentCombiner.UnlockStatus != Combiner.UnlockState.Unlocked)
            {
                return CurrentCombiner.IdentityTemplate.unlockCosts;
            }
            else
            {
                CombinerStarLevelTemplate starLevelTemplate = CurrentCombiner.GetNextStarLevelTemplate ();
                return starLevelTemplate == null ? null : starLevelTemplate.costs;
            }
        }
    }

    public string CombineButtonText
    { 
        get
        {
            if ( CurrentCombiner.UnlockStatus == Combiner.UnlockState.Locked ||
                 CurrentCombiner.UnlockStatus == Combiner.UnlockState.CanBeUnlocked)
            {
                return Lang.Tran ("combiner-unlock", "Combine");
            }
            return null;
        }
    }

    /// <summary>
    /// Another combiner being upgraded blocks this one with a message naming it. Unlock state is
    /// checked next and returns early unless unlocked, and only then does rank-up state decide.
    /// Null is returned while unlocking or ranking up.
    /// </summary>
    public BasePredicate CombineButtonRequirements
    {
        get
        {
            ICombiner upgradingCombiner = CombinerLabPresentation.UpgradingCombiner;
            if (upgradingCombiner != null && CurrentCombiner != upgradingCombiner)
            {
                string name = EntityTemplateCommonUtils.GetName (upgradingCombiner.LevelTemplate);
                var upgradeCombiners = new Dictionary<string, string>()
                {
                    {"combiner", Lang.Tran (name, name)}
                };
                return new FalseDummyPredicate(Lang.Tran("button-other-combiner-upgrading", upgradeCombiners, "[combiner] UPGRADING"));
            }
            
            switch (CurrentCombiner.UnlockStatus)
            {
                case Combiner.UnlockState.CanBeUnlocked:
                    return CombinerUtils.GetUnlockPredicate (CurrentCombiner.IdentityTemplate);
                case Combiner.UnlockState.Locked:
                case Combiner.UnlockState.CanCompleteUnlock:
                    return new FalseDummyPredicate (Lang.Tran ("combiner-unlock", "Combine"));
                case Combiner.UnlockState.Unlocking:
                    return null;
                case Combiner.UnlockState.Unlocked:
                    break;
            }

            switch (CurrentCombiner.RankUpStatus)
            {
                case Combiner.RankUpState.None:
                    // The "Get More Bots" action reports cancellation to its callback instead of
                    // performing anything.
                    return new FalseDummyPredicate(Lang.Tran("button-getmorebots", "Get More Bots"), (RequirementContext context, Action<RequirementActionResult> callback) => {
                        callback (new RequirementActionResult () {Cancelled = true, Success = false});
                    });
                case Combiner.RankUpState.CouldStartRankUp:
                    // A level-up in progress blocks starting a rank-up even when the rank-up
                    // itself is possible.
                    if (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp)
                    {
                        return new FalseDummyPredicate(Lang.Tran ("combiner-rankup", "Rank Up"));
                    }
                    else
                    {
                        // Requirements are those of the next star rating, current rating plus one.
                        return CombinerUtils.GetRankUpPredicate (CurrentCombiner.IdentityTemplate, CurrentCombiner.GetStarRating () + 1);
                    }
                case Combiner.RankUpState.MaxRank:
                    return new FalseDummyPredicate(Lang.Tran ("combiner-rankup-max", "Maximum Rank"));
                case Combiner.RankUpState.ReadyToComplete:
                    return new FalseDummyPredicate(Lang.Tran ("combiner-rankup", "Rank Up"));
                case Combiner.RankUpState.RankingUp:
                    return null;
            }
            return null;
        }
    }

    /// <summary>
    /// True while an unlock or a rank-up timer runs; this state switches the button into skip mode.
    /// </summary>
    public bool HaveTimerOperation
    {
        get
        {
            return CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking || CurrentCombiner.RankUpStatus == Combiner.RankUpState.RankingUp;
        }
    }

    /// <summary>
    /// Unlock timing wins when both apply; a combiner whose unlock timer is done still reports its
    /// unlock time.
    /// </summary>
    public DateTime? TimerOperationFinishAt
    {
        get
        {
            if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking ||
                CurrentCombiner.UnlockStatus == Combiner.UnlockState.CanCompleteUnlock)
            {
                return DateUtils.UnixTimeStampToDateTime (CurrentCombiner.LevelTO.willUnlockAtTime);
            }
            else if (CurrentCombiner.RankUpStatus == Combiner.RankUpState.RankingUp)
            {
                return (DateUtils.UnixTimeStampToDateTime (CurrentCombiner.LevelTO.willFinishRankUpAtTime));
            }
            return null;
        }
    }

    public MultiCostButton.ButtonUse ButtonState
    {
        get
        {
            return HaveTimerOperation ? MultiCostButton.ButtonUse.Skip : MultiCostButton.ButtonUse.Regular;
        }
    }

    /// <summary>
    /// Covers the combine, rank-up and timer cases.
    /// </summary>
    bool DisplayCombineButton
    {
        get
        {
            return CombineButtonState || RankUpButtonState || HaveTimerOperation;
        }
    }

    public bool CombineButtonState
    {
        get
        {
            return !string.IsNullOrEmpty (CombineButtonText);
        }
    }

    public bool RankUpButtonState
    {
        get
        {
            return !string.IsNullOrEmpty (RankUpButtonText);
        }
    }

    /// <summary>
    /// Priority order matters: a running timer always turns the click into a skip, even when
    /// combine or rank-up text would also apply.
    /// </summary>
    public void ButtonClick (ButtonSymbol button)
    {
        if (HaveTimerOperation)
        {
            SkipButtonClick ();
        }
        else if (CombineButtonState)
        {
            CombineButtonClick (button);
        }
        else if (RankUpButtonState)
        {
            RankUpCombiner (button);
        }
    }

    /// <summary>
    /// The command is chosen after payment succeeds, from the combiner's state at that moment, so a
    /// state change during payment changes which command is enqueued.
    /// </summary>
    void SkipButtonClick ()
    {
        TimeSpan? timeLeft = CombinerLabPresentation.TimeLeft (TimerOperationFinishAt);
        if (timeLeft.HasValue)
        {
            var cost = CombinerLabPresentation.SkipTimeCost (timeLeft.Value);
            Requirements.Act(cost, (RequirementActionResult result) =>
            {
                if (result.Success) 
                {
                    if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking)
                    {
                        PayToSkipUnlockCombinerCommand.CreateAndEnqueue (CurrentCombiner.LevelTO);
                    }
                    else if (CurrentCombiner.RankUpStatus == Combiner.RankUpState.CouldStartRankUp)
                    {
                        RankUpCombinerCommand.CreateAndEnqueue (CurrentCombiner);
                    }
                    else if (CurrentCombiner.RankUpStatus == Combiner.RankUpState.RankingUp)
                    {
                        FinishRankUpCombinerCommand.CreateAndEnqueue (CurrentCombiner);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Only acts when the combiner can be unlocked; the requirement predicate handles payment
    /// before the unlock command is enqueued.
    /// </summary>
    void CombineButtonClick (ButtonSymbol button)
    {
        if (CurrentCombiner != null && CurrentCombiner.UnlockStatus == Combiner.UnlockState.CanBeUnlocked)
        {
            CombineButtonRequirements.Act (Requirements.CreateDefaultContext(), (RequirementActionResult result) =>
            {
                if (result.Success)
                {
                    StartUnlockCombinerCommand.CreateAndEnqueue (CurrentCombiner.IdentityTemplate);
                }
            });
        }
    }

    /// <summary>
    /// Requires an unlocked combiner that could start a rank-up; other rank-up states make the
    /// click do nothing.
    /// </summary>
    void RankUpCombiner (ButtonSymbol button)
    {
        if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked && CurrentCombiner.RankUpStatus == Combiner.RankUpState.CouldStartRankUp)
        {
            CombineButtonRequirements.Act (Requirements.CreateDefaultContext(), (RequirementActionResult result) => {
                if (result.Success)
                {
                    RankUpCombinerCommand.CreateAndEnqueue (CurrentCombiner);
                }
            });
        }
    }

    /// <summary>
    /// Completion labels are used only during a timer and in their matching states. Otherwise
    /// rank-up text wins over combine text, and the result is null when neither button applies.
    /// </summary>
    public string ButtonText
    { 
        get 
        {
            if (HaveTimerOperation)
            {
                if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.CanCompleteUnlock)
                {
                    return Lang.Tran ("unlock-combiner-button", "Unlock");
                }
                else if (CurrentCombiner.RankUpStatus == Combiner.RankUpState.ReadyToComplete)
                {
                    return Lang.Tran ("combiner-rankup-complete-button", "Complete");
                }
            }
            if (RankUpButtonState)
            {
                return RankUpButtonText;
            }
            else if (DisplayCombineButton)
            {
                return CombineButtonText;
            }
            return null;
        }
    }

    public string RankUpButtonText
    {
        get
        {
            if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked)
            {
                return Lang.Tran ("combiner-rank-up", "Rank Up");
            }
            return null;
        }
    }

    public float CombinerDamage
    {
        get
        {
            return CurrentCombiner.LevelTemplate.damageMultiplier;
        }
    }

    /// <summary>
    /// Closes the whole lab before moving to the crystal shop.
    /// </summary>
    public void GetMoreBotsButtonClicked ()
    {
        CombinerLabPresentation.DoClose ();
        SceneTransitions.GoToCrystalShop (string.Empty);
    }

    /// <summary>
    /// Empty unless an unlock or rank-up timer is running.
    /// </summary>
    public string TimerTitleText
    {
        get
        {
            if (HaveTimerOperation)
            {
                if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking)
                {
                    return Lang.Tran ("unlocking-combiner-countdown-title", "Combining...");
                }
                else if (CurrentCombiner.RankUpStatus == Combiner.RankUpState.RankingUp)
                {
                    return Lang.Tran ("ranking-up-combiner-countdown-title", "Ranking Up...");
                }
            }
            return string.Empty;
        }
    }
}
