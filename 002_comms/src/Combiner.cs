/*
 * Models one combiner's unlock, level-up and rank-up progress from a transfer object (LevelTO) of
 * timestamps and flags, plus the level and star templates of its CombinerIdentity. SetUpFromTO
 * loads the object, and UpdateState turns it into the cached UnlockStatus and LevelUpStatus,
 * reporting each change to the profile's combiner collection. RankUpStatus is worked out again on
 * every read, from the stored star rank, the rank-up finish time and the average stars of the
 * assigned troops. The Start/Complete methods write new times into LevelTO, refresh state, show an
 * upgrade view on completion and raise BackgroundCombine or BackgroundDecombine. The troop
 * assignment (currentPaths) is built once from the profile and then edited in place by
 * UpdateTroop.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Combiner : ICombiner
{
    /// <summary>
    /// Set by UpdateUnlockState: LevelTO, when present, decides between Unlocking,
    /// CanCompleteUnlock and Unlocked; otherwise troop coverage decides between Locked and
    /// CanBeUnlocked.
    /// </summary>
    public enum UnlockState
    {
        Locked,
        CanBeUnlocked,
        Unlocking,
        CanCompleteUnlock,
        Unlocked
    }

    /// <summary>
    /// MaxLevel overrides the other values whenever no template exists for the next level at the
    /// current star count.
    /// </summary>
    public enum LevelUpState
    {
        None,
        LevelingUp,
        ReadyToComplete,
        MaxLevel
    }

    /// <summary>
    /// Never stored; RankUpStatus derives it on each read, so a change of rank-up state raises no
    /// event of its own.
    /// </summary>
    public enum RankUpState
    {
        None,
        CouldStartRankUp,
        RankingUp,
        ReadyToComplete,
        MaxRank
    }

    /// <summary>
    /// Raised only by TriggerUpdated, which the rank-up methods call; unlock and level-up changes
    /// are reported through the profile's combiner collection instead.
    /// </summary>
    public event Action Updated;

    /// <summary>
    /// Cached troop assignment, at most one upgrade path per required troop identity; filled lazily
    /// by GetCurrentTroops and then edited in place by UpdateTroop.
    /// </summary>
    List<TroopUpgradePath> currentPaths;
    ResourceType _sparkCurrency;

    public event Action BackgroundCombine;
    public event Action BackgroundDecombine;

    public Combiner(CombinerIdentity template)
    {
        IdentityTemplate = template;
    }

    public UnlockState UnlockStatus { get; private set; }
    public LevelUpState LevelUpStatus { get; private set; }
    public CombinerIdentity IdentityTemplate { get; private set; }
    public CombinerLevelTO LevelTO { get; private set; }
    public CombinerLevelTemplate LevelTemplate { get; private set; }
    public RankUpState RankUpStatus
    {
        get
        {
            // Checks run in order: max rank first, then a running rank-up, then whether the troops
            // support a higher rank. Example: stored rank 3, no finish time, troop average 4.2
            // gives a computed rating of 4, so the result is CouldStartRankUp.
            var combinerLevelTO = LevelTO;
            RankUpState result;
            if (combinerLevelTO != null)
            {
                var maxStarLevelTemplate = IdentityTemplate.GetMaxStarLevelTemplate();
                if (maxStarLevelTemplate == null || GetStarRating() >= maxStarLevelTemplate.stars)
                {
                    result = RankUpState.MaxRank;
                }
                else if (combinerLevelTO.willFinishRankUpAtTime > 0)
                {
                    // The finish time is compared with the server's long time, in the same units
                    // that StartRankUp writes (its seconds are multiplied by 1000).
                    long serverTime = ServerTime.Instance.GetCurrentTimeLong();
                    if (serverTime >= combinerLevelTO.willFinishRankUpAtTime)
                    {
                        result = RankUpState.ReadyToComplete;
                    }
                    else
                    {
                        result = RankUpState.RankingUp;
                    }
                }
                else
                {
                    int newStarRating = ComputeStarRatingFromTroops();
                    if (newStarRating > combinerLevelTO.starRank)
                    {
                        result = RankUpState.CouldStartRankUp;
                    }
                    else
                    {
                        result = RankUpState.None;
                    }
                }
            }
            else
            {
                result = RankUpState.None;
            }
            return result;
        }
    }
    /// <summary>
    /// Null when there is no LevelTO or the unlock timestamp is zero; the two timestamp properties
    /// below follow the same rule for their own fields.
    /// </summary>
    public DateTime? UnlockTime
    {
        get
        {
            if (LevelTO != null && LevelTO.willUnlockAtTime != 0)
            {
                return DateUtils.UnixTimeStampToDateTime(LevelTO.willUnlockAtTime);
            }
            else
            {
                return null;
            }
        }
    }

    public DateTime? LevelUpFinishTime
    {
        get
        {
            if (LevelTO != null && LevelTO.willFinishUpgradeAtTime != 0)
            {
                return DateUtils.UnixTimeStampToDateTime(LevelTO.willFinishUpgradeAtTime);
            }
            else
            {
                return null;
            }
        }
    }

    public DateTime? RankUpFinishTime
    {
        get
        {
            if (LevelTO != null && LevelTO.willFinishRankUpAtTime != 0)
            {
                return DateUtils.UnixTimeStampToDateTime(LevelTO.willFinishRankUpAtTime);
            }
            else
            {
                return null;
            }
        }
    }

    public CombinerStarLevelTemplate StarTemplate
    {
        get
        {
            CombinerStarLevelTemplate template = null;
            if (LevelTemplate != null)
            {
                template = LevelTemplate.GetStarLevelTemplate();
            }
            return template;
        }
    }

    /// <summary>
    /// Lowest star count among the identity's star levels, or 2 when the identity is missing or has
    /// no star levels. Example: star levels of 3, 2 and 4 stars give 2.
    /// </summary>
    public int MinimumStarRating
    {
        get
        {
            int min = 2;
            if (IdentityTemplate != null && IdentityTemplate.starLevels.Length > 0)
            {
                min = IdentityTemplate.starLevels[0].stars;
                for (int i = 1; i < IdentityTemplate.starLevels.Length; i++)
                {
                    if (IdentityTemplate.starLevels[i].stars < min)
                    {
                        min = IdentityTemplate.starLevels[i].stars;
                    }
                }
            }
            return min;
        }
    }

    /// <summary>
    /// True only while Locked; every other unlock state gives false.
    /// </summary>
    public bool ShouldBeHolographicInBackground
    {
        get
        {
            UnlockState unlockStatus = UnlockStatus;
            switch (unlockStatus)
            {
                case Combiner.UnlockState.Locked:
                    return true;
                case Combiner.UnlockState.CanBeUnlocked:
                case Combiner.UnlockState.Unlocking:
                case Combiner.UnlockState.CanCompleteUnlock:
                    return false;
                case Combiner.UnlockState.Unlocked:
                    break;
                default:
                    return false;
            }
            return false;
        }
    }

    /// <summary>
    /// Starts at true and is cleared by any unfinished unlock, a level-up that is running or ready
    /// to complete, or a rank-up that is running or ready to complete.
    /// </summary>
    public bool ShouldBeCombinedInBackground
    {
        get
        {
            bool result = true;
            switch (UnlockStatus)
            {
                case UnlockState.Locked:
                case UnlockState.CanBeUnlocked:
                case UnlockState.Unlocking:
                case UnlockState.CanCompleteUnlock:
                    result = false;
                    break;
                default:
                    break;
            }
            switch (LevelUpStatus)
            {
                case LevelUpState.LevelingUp:
                case LevelUpState.ReadyToComplete:
                    result = false;
                    break;
                default:
                    break;
            }
            switch (RankUpStatus)
            {
                case Combiner.RankUpState.RankingUp:
                case Combiner.RankUpState.ReadyToComplete:
                    result = false;
                    break;
                default:
                    break;
            }
            return result;
        }
    }


    #region Management and utility

    /// <summary>
    /// A null argument keeps the previous LevelTO, but LevelTemplate is still rebuilt from null,
    /// which falls back to the identity's lowest level template.
    /// </summary>
    public void SetUpFromTO(CombinerLevelTO to)
    {
        if (to != null)
        {
            LevelTO = to;
        }
        LevelTemplate = CombinerLevelTemplate(to);
        UpdateState();
    }

    /// <summary>
    /// Refreshes only the cached unlock and level-up states, because RankUpStatus needs no refresh.
    /// </summary>
    public void UpdateState()
    {
        UpdateUnlockState();
        UpdateLevelUpState();
    }

    void UpdateUnlockState()
    {
        var oldStatus = UnlockStatus;

        // Starts from Locked; it rises to CanBeUnlocked only when the number of assigned troop
        // paths equals the number of required troop identities.
        UnlockStatus = UnlockState.Locked;
        if (IdentityTemplate != null)
        {
            currentPaths = GetCurrentTroops();
            if (currentPaths.Count == IdentityTemplate.requiredTroopIdentities.Length)
            {
                UnlockStatus = UnlockState.CanBeUnlocked;
            }
        }

        // An existing LevelTO overrides the troop-based result, so once an unlock has started,
        // losing troops no longer makes the combiner Locked.
        if (LevelTO != null)
        {
            DateTime willUnlockTime = DateUtils.UnixTimeStampToDateTime(LevelTO.willUnlockAtTime);
            DateTime currentTime = ServerTime.Instance.GetCurrentTime();

            if (currentTime >= willUnlockTime)
            {
                if (LevelTO.playerHasUnlocked == false)
                {
                    UnlockStatus = UnlockState.CanCompleteUnlock;
                }
                else
                {
                    UnlockStatus = UnlockState.Unlocked;
                }
            }
            else
            {
                UnlockStatus = UnlockState.Unlocking;
            }
        }

        // The profile's combiner collection is told only when the value actually changes, so
        // repeated polling stays quiet.
        if (oldStatus != UnlockStatus)
        {
            Session.Instance.Profile.Combiners.CombinerUpdated(this);
        }
    }

    /// <summary>
    /// Passing true skips reading LevelTO and leaves the state at None, or MaxLevel when no next
    /// level exists; LevelUpViewed uses this to clear a finished level-up.
    /// </summary>
    void UpdateLevelUpState(bool none = false)
    {
        var oldStatus = LevelUpStatus;

        // A missing template falls back to the last entry of the shared config list, so that
        // GetNextLevelTemplate below has a template to work from.
        if (LevelTemplate == null)
        {
            CombinerLevelTemplate[] templates = Config.Shared.combinerLevelTemplates;
            LevelTemplate = templates.LastOrDefault();
        }

        LevelUpStatus = LevelUpState.None;
        if (LevelTO != null && !none)
        {
            DateTime willUpgradeTime = DateUtils.UnixTimeStampToDateTime(LevelTO.willFinishUpgradeAtTime);
            DateTime currentTime = ServerTime.Instance.GetCurrentTime();

            // None covers two cases: no upgrade was ever scheduled (time not above zero and not
            // finished) and an upgrade already marked finished. A scheduled upgrade whose finish
            // time has passed falls through to ReadyToComplete.
            if ((LevelTO.willFinishUpgradeAtTime <= 0 && !LevelTO.playerHasFinishedUpgrade) || LevelTO.playerHasFinishedUpgrade)
            {
                LevelUpStatus = LevelUpState.None;
            }
            else if (LevelTO.willFinishUpgradeAtTime > 0 && !LevelTO.playerHasFinishedUpgrade && willUpgradeTime > currentTime)
            {
                LevelUpStatus = LevelUpState.LevelingUp;
            }
            else
            {
                LevelUpStatus = LevelUpState.ReadyToComplete;
            }
        }

        // Applied last so that MaxLevel wins over any state read from LevelTO.
        if (GetNextLevelTemplate() == null)
        {
            LevelUpStatus = LevelUpState.MaxLevel;
        }

        if (oldStatus != LevelUpStatus)
        {
            Session.Instance.Profile.Combiners.CombinerUpdated(this);
        }
    }

    /// <summary>
    /// Meant for periodic polling: state is only recomputed while some timer is running, so that an
    /// elapsed timer can move on to its ready state.
    /// </summary>
    public void CheckIfReadyToUpdateState()
    {
        if (RankUpStatus == RankUpState.RankingUp ||
            UnlockStatus == UnlockState.Unlocking ||
            LevelUpStatus == LevelUpState.LevelingUp)
        {
            UpdateState();
        }
    }

    /// <summary>
    /// Looks the template up by the transfer object's star rank and level, and falls back to the
    /// identity's lowest level template when there is no object or no match.
    /// </summary>
    CombinerLevelTemplate CombinerLevelTemplate(CombinerLevelTO to)
    {
        CombinerLevelTemplate template = null;
        if (to != null)
        {
            template = IdentityTemplate.GetLevelTemplate(to.starRank, to.level);
        }
        return template ?? IdentityTemplate.GetLowestLevelTemplate();
    }

    /// <summary>
    /// Keeps the current star count and asks for level + 1; a null result is what
    /// UpdateLevelUpState treats as max level.
    /// </summary>
    public CombinerLevelTemplate GetNextLevelTemplate()
    {
        int nextLevel = LevelTemplate.level + 1;

        return (CombinerLevelTemplate) IdentityTemplate.GetLevelTemplate(LevelTemplate.stars, nextLevel);
    }

    public CombinerStarLevelTemplate GetNextStarLevelTemplate()
    {
        int nextStarRating = GetStarRating() + 1;
        return IdentityTemplate.GetStarLevelTemplate(nextStarRating);
    }

    public bool UsesTroop(TroopIdentityTemplate identity)
    {
        bool usesTroop = (IdentityTemplate != null && IdentityTemplate.requiredTroopIdentities.Contains(identity));
        return usesTroop;
    }

    /// <summary>
    /// A path counts only if its identity is required and it has at least MinimumStarRating stars.
    /// </summary>
    public bool UsesTroop(TroopUpgradePath upgradePath)
    {
        bool usesTroop = (upgradePath != null && UsesTroop(upgradePath.troopIdentity) &&
                          upgradePath.troopStars >= MinimumStarRating);
        return usesTroop;
    }

    /// <summary>
    /// A path can replace the assigned one for its identity only if it has at least as many stars;
    /// with nothing assigned for that identity, any path this combiner uses is accepted.
    /// </summary>
    public bool CanUseTroop(TroopUpgradePath upgradePath)
    {
        if (UsesTroop(upgradePath))
        {
            TroopUpgradePath currentPath = GetCurrentTroopUpgradePath(upgradePath.troopIdentity);
            bool canUseTroop = currentPath != null ? upgradePath.troopStars >= currentPath.troopStars : true;
            return canUseTroop;
        }
        return false;
    }

    /// <summary>
    /// Compares references, so an equal but different path object gives false.
    /// </summary>
    public bool UsesThisTroop(TroopUpgradePath upgradePath)
    {
        var usesThisTroop = upgradePath != null && upgradePath == GetCurrentTroopUpgradePath(upgradePath.troopIdentity);
        return usesThisTroop;
    }

    /// <summary>
    /// GetCurrentTroops returns the cached list itself, so the remove and add below change
    /// currentPaths directly; only unlock state is refreshed afterwards.
    /// </summary>
    public bool UpdateTroop(TroopUpgradePath upgradePath)
    {
        bool updated = false;
        if (CanUseTroop(upgradePath))
        {
            var newPaths = GetCurrentTroops();
            var upgradePathToUpdate = GetCurrentTroopUpgradePath(upgradePath.troopIdentity);
            if (upgradePathToUpdate != null)
            {
                newPaths.Remove(upgradePathToUpdate);
            }
            newPaths.Add(upgradePath);
            updated = true;
        }
        if (updated)
        {
            UpdateUnlockState();
        }
        return updated;
    }

    /// <summary>
    /// Built once per instance: unlocked troops are sorted by stars, highest first, and the first
    /// usable path for each identity is kept, so each identity is filled by its best troop. Without
    /// a profile the cache stays an empty list and is not rebuilt later.
    /// </summary>
    List<TroopUpgradePath> GetCurrentTroops()
    {
        if (currentPaths == null)
        {
            currentPaths = new List<TroopUpgradePath>();
            if (Session.HasProfile)
            {
                var troopsUnlocked = Session.Instance.Profile.Troops.GetTroopsUnlocked();
                troopsUnlocked.Sort((a, b) => { return b.troopUpgradePath.troopStars - a.troopUpgradePath.troopStars; });
            
                foreach (var troop in troopsUnlocked)
                {
                    if (UsesTroop(troop.troopUpgradePath) && currentPaths.Find(x => x.troopIdentity == troop.troopUpgradePath.troopIdentity) == null)
                    {
                        currentPaths.Add(troop.troopUpgradePath);
                    }
                }
            }
        }
        return currentPaths;
    }

    /// <summary>
    /// Counts assigned troops at or above the given star level; for example, paths of 2, 3 and 5
    /// stars with starLevel 3 give 2.
    /// </summary>
    public int GetNumTroopsUnlocked(int starLevel)
    {
        int numTroops = 0;
        var currentTroops = GetCurrentTroops();
        foreach (var currentTroop in currentTroops)
        {
            if (currentTroop.troopStars >= starLevel)
            {
                numTroops += 1;
            }
        }
        return numTroops;
    }

    public TroopUpgradePath GetCurrentTroopUpgradePath(TroopIdentityTemplate identity)
    {
        return GetCurrentTroops().Find(x => x.troopIdentity == identity);
    }

    /// <summary>
    /// Mean troop stars, raised to at least MinimumStarRating; an empty assignment returns 0 and
    /// skips the minimum. Example: 3, 4 and 4 stars give 11 / 3 ≈ 3.67.
    /// </summary>
    public float ComputeStarRatingFromTroopsFloat()
    {
        float starRating = 0;
        var troops = GetCurrentTroops();
        if (troops.Count > 0)
        {
            foreach (var troop in troops)
            {
                starRating += troop.troopStars;
            }

            starRating /= troops.Count;
            starRating = Mathf.Max(starRating, MinimumStarRating);
        }
        return starRating;
    }

    /// <summary>
    /// Floors the mean, so 3.67 becomes 3; RankUpStatus compares this value with the stored rank.
    /// </summary>
    public int ComputeStarRatingFromTroops()
    {
        float starRating = ComputeStarRatingFromTroopsFloat();
        return Mathf.FloorToInt(starRating);
    }

    /// <summary>
    /// Prefers the stored rank, then the identity's minimum, and gives 0 when neither exists.
    /// </summary>
    public int GetStarRating()
    {
        if (LevelTO != null)
        {
            return LevelTO.starRank;
        }
        else if (IdentityTemplate != null)
        {
            return MinimumStarRating;
        }
        return 0;
    }

    #endregion

    #region State transition management and events

    /// <summary>
    /// Only acts from CanBeUnlocked, which is reached only while LevelTO is null; the new object
    /// records the unlock time and starts at the minimum star rank. The refresh that follows then
    /// yields Unlocking or CanCompleteUnlock, depending on whether the time has already passed.
    /// </summary>
    public void StartUnlock(long unlockTime)
    {
        if (UnlockStatus == UnlockState.CanBeUnlocked)
        {
            if (LevelTO == null)
            {
                var to = new CombinerLevelTO();
                to.combinerId = IdentityTemplate.id;
                to.willUnlockAtTime = unlockTime;
                to.starRank = MinimumStarRating;
                LevelTO = to;
            }
            UpdateUnlockState();
        }
        else if (IdentityTemplate != null)
        {
            Logger.WarnCh("troops", "Just tried to unlock combiner " + IdentityTemplate.id + " in the wrong state:" + UnlockStatus);
        }
  }

    /// <summary>
    /// Accepted while the timer runs or after it has elapsed; setting playerHasUnlocked lets
    /// UpdateUnlockState reach Unlocked once the given time is not later than server time.
    /// </summary>
    public void CompleteUnlock(long unlockTime)
    {
        if (UnlockStatus == UnlockState.Unlocking || UnlockStatus == UnlockState.CanCompleteUnlock)
        {
            if (LevelTO != null)
            {
                LevelTO.willUnlockAtTime = unlockTime;
                LevelTO.playerHasUnlocked = true;
            }
            UpdateUnlockState();

            var view = ViewFactory.Create<CombinerUpgradePresentation>();
            view.Setup(this, CombinerUpgradePresentation.Mode.Unlocked);
            ViewFactory.Show(view, true);

            TriggerBackgroundCombine();
        }
        else if (IdentityTemplate != null)
        { 
            Logger.WarnCh("troops", "Just tried to unlock combiner " + IdentityTemplate.id + " in the wrong state:" + UnlockStatus);
        }
    }

    /// <summary>
    /// The finish time is startTime plus the next level's upgradeSecs × 1000; for example,
    /// 1,000,000 plus 60 seconds gives 1,060,000. It is 0 when there is no next level.
    /// </summary>
    public void StartLevelUp(long startTime)
    {
        long nextTime = GetNextLevelTemplate() != null ? startTime + (GetNextLevelTemplate().upgradeSecs*1000) : 0;

        var to = LevelTO ?? new CombinerLevelTO();
        to.willFinishUpgradeAtTime = nextTime;
        to.playerHasFinishedUpgrade = false;

        Logger.DebugCh("UI", "Combiners StartLevelUp: " +nextTime);
        UpdateLevelUpState();
        TriggerBackgroundDecombine();
    }

    /// <summary>
    /// Needs LevelTO and LevelTemplate to be set. The level is incremented and the template is
    /// looked up again for the same star rank, so MaxLevel can follow straight away when no further
    /// level exists.
    /// </summary>
    public void CompleteLevelUp(long unlockTime)
    {
        int level = LevelTemplate.level + 1;
        LevelTO.level = level;
        LevelTO.willFinishUpgradeAtTime = unlockTime;
        LevelTO.playerHasFinishedUpgrade = true;
        LevelTemplate = CombinerLevelTemplate(LevelTO);
        Logger.DebugCh("UI", "Combiners complete: " + LevelTemplate.id);
        UpdateLevelUpState();

        var view = ViewFactory.Create<CombinerUpgradePresentation>();
        view.Setup(this, CombinerUpgradePresentation.Mode.UpgradeLevel);
        ViewFactory.Show(view, true);

        TriggerBackgroundCombine();
    }

    /// <summary>
    /// Re-evaluates with LevelTO ignored, so a finished level-up no longer shows as
    /// ReadyToComplete.
    /// </summary>
    public void LevelUpViewed()
    {
        UpdateLevelUpState(true);
    }

    /// <summary>
    /// Needs LevelTO and a next star template. Example: nowMs 5,000 with rankUpTimeSeconds 10 gives
    /// a finish time of 15,000, and RankUpStatus reads RankingUp until server time reaches it.
    /// </summary>
    public void StartRankUp(long nowMs)
    {
        var template = GetNextStarLevelTemplate();
        var durationMs = template.rankUpTimeSeconds*1000;
        var completeTimeMs = nowMs + durationMs;
        
        LevelTO.willFinishRankUpAtTime = completeTimeMs;

        TriggerUpdated();
        TriggerBackgroundDecombine();
    }

    /// <summary>
    /// Clearing the finish time first makes RankUpStatus fall back to the troop comparison; the
    /// template is looked up again at the new star rank and the same level.
    /// </summary>
    public void CompleteRankUp()
    {
        LevelTO.willFinishRankUpAtTime = 0;
        LevelTO.starRank += 1;
        LevelTemplate = CombinerLevelTemplate(LevelTO);
        TriggerUpdated();

        var view = ViewFactory.Create<CombinerUpgradePresentation>();
        view.Setup(this, CombinerUpgradePresentation.Mode.RankUp);
        ViewFactory.Show(view, true);

        TriggerBackgroundCombine();
    }

    #endregion

    #region Object methods

    /// <summary>
    /// Does nothing when no handler is attached; the two triggers below follow the same pattern.
    /// </summary>
    public void TriggerUpdated()
    {
        if (Updated != null)
        {
            Updated();
        }
    }

    void TriggerBackgroundDecombine()
    {
        if (BackgroundDecombine != null)
        { 
            BackgroundDecombine();
        }
    }

    void TriggerBackgroundCombine()
    {
        if (BackgroundCombine != null)
        {
            BackgroundCombine();
        }
    }

    #endregion

    /// <summary>
    /// Requires Unlocked and no level-up or rank-up that is running or waiting to be completed.
    /// </summary>
    public bool ReadyToUse()
    {
        return Unlocked() &&
            LevelUpStatus != LevelUpState.LevelingUp &&
            LevelUpStatus != LevelUpState.ReadyToComplete &&
            RankUpStatus != RankUpState.RankingUp &&
            RankUpStatus != RankUpState.ReadyToComplete;
    }

    public bool Unlocked()
    {
        return UnlockStatus == UnlockState.Unlocked;
    }

	/// <summary>
	/// Taken from the type of the first cost in the lowest level template, and looked up only while
	/// the cached field equals Undefined. If that template is missing or has no costs, the lookup
	/// runs again on the next read.
	/// </summary>
	public ResourceType SparkCurrency
	{
		get
		{
			if (_sparkCurrency == ResourceType.Undefined)
			{
				var loChamber = CombinerUtils.GetLowestLevelTemplate (IdentityTemplate);
				if (loChamber != null && loChamber.costs.Length > 0)
				{
					foreach (var resourceCost in loChamber.costs)
					{
						_sparkCurrency = resourceCost.type;
						break;
					}
				}
			}
			return _sparkCurrency;
		}
	}
}
