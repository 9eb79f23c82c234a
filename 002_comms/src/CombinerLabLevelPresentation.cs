/*
 * Shows the level-up state of the combiner currently selected in a combiner lab. It covers stats
 * for the current and next level, localized labels, and the price and enabled state of a single
 * upgrade button, plus what a click on that button does. Every read goes through CurrentCombiner,
 * which comes from the assigned CombinerLabPresentation, so that property must be set before any
 * other member is used. While a level-up or unlock timer runs, the button becomes a skip button
 * priced by the lab's SkipTimeCost. Otherwise it charges the next level template's costs. Actions
 * are enqueued as commands only after Requirements.Act reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using comms;

public class CombinerLabLevelPresentation : BasePresentation
{
    public CombinerLabPresentation CombinerLabPresentation { private get; set; }

    /// <summary>
    /// Subscriptions are forwarded to the lab presentation's event, so this class holds no handlers
    /// itself, and adding one before CombinerLabPresentation is set throws a
    /// NullReferenceException.
    /// </summary>
    public event Action<bool> CombinerUpdated
    {
        add
        {
            this.CombinerLabPresentation.CombinerUpdated += value;
        }
        remove
        {
            this.CombinerLabPresentation.CombinerUpdated -= value;
        }
    }

    /// <summary>
    /// The combiner refreshes its own state first, and its status is read only afterwards. A
    /// combiner whose timer has just run out therefore reaches ReadyToComplete and gets its finish
    /// command in the same call.
    /// </summary>
    public void CheckIfReadyToUpdateState()
    {
        CurrentCombiner.CheckIfReadyToUpdateState();
        if (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.ReadyToComplete)
        {
            FinishLevelUpCombinerCommand.CreateAndEnqueue(CurrentCombiner);
        }
    }

    public ICombiner CurrentCombiner
    {
        get
        {
            return this.CombinerLabPresentation.CurrentCombiner;
        }
    }

    public string LevelText
    {
        get
        {
            // The "level" key matches the [level] placeholder in the fallback text.
            Dictionary<string, string> args = new Dictionary<string, string>
            {
                { "level", CurrentCombiner.LevelTemplate.level.ToString() }
            };
            return Lang.Tran("combiner-lab-level", args, "Level [level]");
        }
    }

    public string TotalTimeToLevelUp
    {
        get
        {
            // default(DateTime) is tick 0, so adding upgradeSecs and converting the ticks back
            // yields a span of exactly upgradeSecs; for example, 5400 seconds becomes 1 hour 30
            // minutes. With no next level the result is an empty string.
            DateTime dateTime = default(DateTime);
            if (CurrentCombiner.GetNextLevelTemplate() != null)
            {
                DateTime finishTime = dateTime.AddSeconds(CurrentCombiner.GetNextLevelTemplate().upgradeSecs);
                TimeSpan time = TimeSpan.FromTicks(finishTime.Ticks);
                return DateUtils.CreateFriendlyTimeSpanString(time, string.Empty);
            }
            return string.Empty;
        }
    }

    public bool MaxLevel
    {
        get
        {
            return CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.MaxLevel;
        }
    }

    public float CombinerHealth
    {
        get
        {
            return CurrentCombiner.LevelTemplate.hp;
        }
    }

    /// <summary>
    /// This needs a next level template, and GetNextLevelTemplate can return null
    /// (TotalTimeToLevelUp checks for it), so read this only while MaxLevel is false; the same
    /// holds for CombinerNextDamage.
    /// </summary>
    public float CombinerNextHealth
    {
        get
        {
            return CurrentCombiner.GetNextLevelTemplate().hp;
        }
    }

    public float CombinerDamage
    {
        get
        {
            return CurrentCombiner.LevelTemplate.damageMultiplier;
        }
    }

    public float CombinerNextDamage
    {
        get
        {
            return CurrentCombiner.GetNextLevelTemplate().damageMultiplier;
        }
    }

    public int Power
    {
        get
        {
            return CurrentCombiner.LevelTemplate.offensivePower;
        }
    }

    public string MaxText
    {
        get
        {
            return Lang.Tran("troopxp-max", "MAX");
        }
    }

    public bool CanLevelUp
    {
        get
        {
            // This is true only when no level-up is running or waiting to complete (status None)
            // and the combiner is unlocked. Costs and rank-up state are not considered here.
            bool canLevelUp = CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.None;
            canLevelUp &= CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked;
            return canLevelUp;
        }
    }

    public Resource[] ButtonCosts
    {
        get
        {
            // While a timer runs and TimeLeft yields a value, the price is the skip cost of the
            // remaining time. If TimeLeft returns null, control falls through to the next level's
            // costs. At max level with no timer the result is an empty array.
            if (HaveTimerOperation)
            {
                TimeSpan? timeLeft = this.CombinerLabPresentation.TimeLeft(TimerOperationFinishAt);
                if (timeLeft.HasValue)
                {
                    return this.CombinerLabPresentation.SkipTimeCost(timeLeft.Value);
                }
            }
            CombinerLevelTemplate nextLevelTemplate = CurrentCombiner.GetNextLevelTemplate();
            if (nextLevelTemplate != null)
            {
                return nextLevelTemplate.costs;
            }
            return new Resource[0];
        }
    }

    public BasePredicate LevelUpRequirements
    {
        get
        {
            // The checks run in order and the first one that matches returns a false predicate
            // with its label. The order is: max level, a different combiner already upgrading, not
            // unlocked or ranking up. A combiner that is still Unlocking is not Unlocked, so it
            // gets the false UPGRADE predicate rather than a check of the skip cost.
            if (MaxLevel)
            {
                return new FalseDummyPredicate(Lang.Tran("upgrade-maxlevel", "MAX LEVEL"));
            }
            ICombiner upgradingCombiner = this.CombinerLabPresentation.UpgradingCombiner;
            if (upgradingCombiner != null && CurrentCombiner != upgradingCombiner)
            {
                string name = EntityTemplateCommonUtils.GetName(upgradingCombiner.LevelTemplate);
                Dictionary<string, string> args = new Dictionary<string, string>
                {
                    { "combiner", Lang.Tran(name, name) }
                };
                return new FalseDummyPredicate(Lang.Tran("button-other-combiner-upgrading", args, "[combiner] UPGRADING"));
            }
            bool unlocked = CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocked;
            bool rankingUp = CurrentCombiner.RankUpStatus == Combiner.RankUpState.RankingUp;
            if (!unlocked || rankingUp)
            {
                return new FalseDummyPredicate(Lang.Tran("button-upgrade", "UPGRADE"));
            }
            // Only the last case gets here; it builds one resource predicate per entry of
            // ButtonCosts and combines them with AND.
            IEnumerable<BasePredicate> collection = ButtonCosts.Select((Resource cost) => ResourcePredicate.Create(cost));
            return PredicateCombinator.CreateAnd(collection);
        }
    }

    public string ButtonText
    {
        get
        {
            return Lang.Tran("button-upgrade", "UPGRADE");
        }
    }

    public MultiCostButton.ButtonUse ButtonState
    {
        get
        {
            if (HaveTimerOperation)
            {
                return MultiCostButton.ButtonUse.Skip;
            }
            return MultiCostButton.ButtonUse.Regular;
        }
    }

    /// <summary>
    /// A running timer turns the click into a skip. Otherwise nextLevel is captured before
    /// Requirements.Act, so the command carries the level that was chosen at click time. This path
    /// assumes a next level exists, because nextLevel.costs is read directly.
    /// </summary>
    public void LevelUpButtonClick(ButtonSymbol buttonSymbol)
    {
        if (HaveTimerOperation)
        {
            SkipButtonClick();
            return;
        }
        CombinerLevelTemplate nextLevel = CurrentCombiner.GetNextLevelTemplate();
        Requirements.Act(nextLevel.costs, delegate(RequirementActionResult result)
        {
            if (result.Success)
            {
                LevelUpCombinerCommand.CreateAndEnqueue(CurrentCombiner.IdentityTemplate, nextLevel);
            }
            else
            {
                Logger.InfoCh("UI", "Failed requirements for LevelUpButtonClick");
            }
        });
    }

    /// <summary>
    /// If TimeLeft returns no value, nothing happens. The status is checked again inside the
    /// callback, so the command matches the combiner's state when payment succeeds. A level-up is
    /// finished, an unlock is paid off through LevelTO, and any other state enqueues nothing.
    /// </summary>
    private void SkipButtonClick()
    {
        TimeSpan? timeLeft = this.CombinerLabPresentation.TimeLeft(TimerOperationFinishAt);
        if (timeLeft.HasValue)
        {
            Resource[] cost = this.CombinerLabPresentation.SkipTimeCost(timeLeft.Value);
            Requirements.Act(cost, delegate(RequirementActionResult result)
            {
                if (result.Success)
                {
                    if (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp)
                    {
                        FinishLevelUpCombinerCommand.CreateAndEnqueue(CurrentCombiner);
                    }
                    else if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking)
                    {
                        PayToSkipUnlockCombinerCommand.CreateAndEnqueue(CurrentCombiner.LevelTO);
                    }
                }
                else
                {
                    Logger.InfoCh("UI", "LevelUpRequirements fail");
                }
            });
        }
    }

    /// <summary>
    /// Unlocking counts as a timer operation as well as levelling up, and the skip button skips
    /// either one.
    /// </summary>
    public bool HaveTimerOperation
    {
        get
        {
            bool levelingUp = CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp;
            bool unlocking = CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking;
            return levelingUp || unlocking;
        }
    }

    public DateTime? TimerOperationFinishAt
    {
        get
        {
            // Level-up takes priority over unlocking. Its end time comes from the Unix timestamp
            // in LevelTO, while unlocking uses UnlockTime directly. The result is null when
            // neither timer runs.
            if (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp)
            {
                return DateUtils.UnixTimeStampToDateTime(CurrentCombiner.LevelTO.willFinishUpgradeAtTime);
            }
            if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking)
            {
                return CurrentCombiner.UnlockTime;
            }
            return null;
        }
    }

    public bool DisableLevelUpButton
    {
        get
        {
            // The button is never disabled while a timer runs, so a skip is always offered.
            // Otherwise it is disabled while a different combiner is upgrading.
            if (!HaveTimerOperation)
            {
                ICombiner upgradingCombiner = this.CombinerLabPresentation.UpgradingCombiner;
                if (upgradingCombiner != null && CurrentCombiner != upgradingCombiner)
                {
                    return true;
                }
                // The one-element array holds null, so at max level the null check below skips the
                // cost test and the method returns false.
                Resource[] costs = new Resource[1];
                CombinerLevelTemplate nextLevelTemplate = CurrentCombiner.GetNextLevelTemplate();
                if (nextLevelTemplate != null)
                {
                    costs = nextLevelTemplate.costs;
                }
                // Only the first cost is compared with the profile's holdings. For example, with a
                // first cost of 500 and 300 owned, the button is disabled.
                if (costs.Length > 0 && costs[0] != null)
                {
                    Resource resource = costs[0];
                    int amount = resource.amount;
                    int owned = Session.Instance.Profile.Resources.Get(resource.type);
                    return owned < amount;
                }
            }
            return false;
        }
    }

    public ResourceType SparkCurrency
    {
        get
        {
            return CurrentCombiner.SparkCurrency;
        }
    }
}
