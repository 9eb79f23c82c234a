/*
 * One entry in a combiner selection list. Setup stores the combiner and routes button clicks back
 * to the caller with it. It fills name, power, stars and portrait from the combiner's templates,
 * shows one of the ready, locked or upgrading state objects, and starts deselected. The list keeps
 * the highlight in sync by calling CombinerUpdate on each item with the chosen combiner. While an
 * upgrade runs, a Countdown shows the time to the later finish time and calls SetUpStates again
 * when it reaches zero, so the item refreshes its own state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class CombinerSelectorItem : MonoBehaviour
{
    [SerializeField]
    private ButtonSymbol Button;
    [SerializeField]
    private GameObject SelectedState;
    [SerializeField]
    private GameObject UnlockedState;
    [SerializeField]
    private GameObject LockedState;
    [SerializeField]
    private GameObject UpgradingState;

    [SerializeField]
    private UILabel BotCount;
    [SerializeField]
    private Countdown StateCountdown;
    [SerializeField]
    private UILabel CombinerName;
    [SerializeField]
    private TroopStarComponent Stars;
    [SerializeField]
    private UILabel PowerLevel;
    [SerializeField]
    private WeakTextureUISpriteLink CombinerPortrait;

    private ICombiner combiner;

    // Use this for initialization
    public void Setup(ICombiner combiner, Action<ICombiner> onCombinerSelected)
    {
        this.combiner = combiner;
        if (Button != null)
        {
            // The lambda reads the field, not the parameter, so it reports whichever combiner is
            // stored at click time.
            Button.ResetOnClick((b) =>
            {
                onCombinerSelected(this.combiner);
            });
        }
        
        SetUpDetails();
        SetUpStates();
        SetSelected(false);
    }

    public void SetSelected(bool state)
    {
        GameObjectUtils.SetActiveIfExists(SelectedState, state);
    }

    /// <summary>
    /// Compares references: only the item holding the very same ICombiner instance is highlighted.
    /// </summary>
    public void CombinerUpdate(ICombiner currentlySelected)
    {
        SetSelected(combiner == currentlySelected);
    }

    private void SetUpDetails()
    {
        CombinerIdentity combinerIdentity = combiner.IdentityTemplate as CombinerIdentity;
        CombinerLevelTemplate combinerLevelTemplate = combiner.LevelTemplate;
        if(CombinerName != null)
        {
            CombinerName.text = Lang.Tran(EntityTemplateCommonUtils.GetName(combinerLevelTemplate));
        }
        if(PowerLevel != null)
        {
            PowerLevel.text = combinerLevelTemplate.offensivePower.ToString();
        }
        if(Stars != null)
        {
            Stars.SetStars(combinerLevelTemplate.stars);
        }
        if (CombinerPortrait)
        {
            // The portrait uses the identity template's battle HUD sprite, while the text fields
            // come from the level template.
            CombinerPortrait.MainTextureGUID = combinerIdentity.battleHUDSprite_id;
            CombinerPortrait.Repopulate();
        }
    }

    private void SetUpStates()
    {
        if(combiner != null)
        {
            bool readyToUse = combiner.ReadyToUse();
            bool locked = !combiner.Unlocked();

            // readyToUse takes precedence. Ready shows Unlocked only. Not ready and locked shows
            // Locked only. Not ready and unlocked shows Upgrading only.
            GameObjectUtils.SetActiveIfExists(UnlockedState, readyToUse);
            GameObjectUtils.SetActiveIfExists(LockedState, readyToUse ? false : locked);
            GameObjectUtils.SetActiveIfExists(UpgradingState, !readyToUse && !locked);

            CombinerIdentity combinerIdentity = combiner.IdentityTemplate as CombinerIdentity;
            CombinerStarLevelTemplate combinerStarLevelTemplate = combiner.StarTemplate;
            // Without a star template the combiner counts as zero stars when computing unlocked
            // troops.
            int numberOfStarsAchieved = combinerStarLevelTemplate != null ? combinerStarLevelTemplate.stars : 0; //The number of stars the player has eared for this combiner 
            if(BotCount != null)
            {
                // The fallback format gives, for example, "3/5" for 3 troops unlocked at the
                // current star level out of 5 entries in the identity's required troop list.
                BotCount.text = Lang.Tran("combiner-selected-bot-count", new Dictionary<string, string> { { "NumUnlocked", StringUtils.AddCommasToNumber(combiner.GetNumTroopsUnlocked(numberOfStarsAchieved)) }, { "TotalToUnlock",StringUtils.AddCommasToNumber(combiner.IdentityTemplate.requiredTroopIdentities.Length) } }, "[NumUnlocked]/[TotalToUnlock]");
            }
            if(StateCountdown != null)
            {
                if (!readyToUse && !locked)
                {
                    // MinValue as the start means a missing finish time is ignored and the later
                    // one wins. For example, a level-up ending in 2h and a rank-up ending in 5h
                    // gives 5h.
                    DateTime rankUpTimeFinish = DateTime.MinValue;
                    if (combiner.LevelUpFinishTime != null && combiner.LevelUpFinishTime > rankUpTimeFinish)
                    {
                        rankUpTimeFinish = combiner.LevelUpFinishTime.Value;
                    }
                    if (combiner.RankUpFinishTime != null && combiner.RankUpFinishTime > rankUpTimeFinish)
                    {
                        rankUpTimeFinish = combiner.RankUpFinishTime.Value;
                    }
                    StateCountdown.gameObject.SetActive(true);
                    DateTime currentTime = ServerTime.Instance.GetCurrentTime();
                    // If both finish times are missing or already past, there is nothing to count,
                    // so the label shows the translated "Ready" text instead.
                    if (rankUpTimeFinish > currentTime)
                    {
                        StateCountdown.SetTargetTime(rankUpTimeFinish);
                        // Removing before adding keeps a single OnFinished subscription, even
                        // though SetUpStates is re-entered from this same event.
                        StateCountdown.OnFinished -= SetUpStates;
                        StateCountdown.OnFinished += SetUpStates;
                    }
                    else
                    {
                        StateCountdown.OverrideLabel(Lang.Tran("combiner-selected-upgrade-ready", "Ready"));
                    }
                }
                else
                {
                    StateCountdown.gameObject.SetActive(false);
                }
            }
        }
    }
}
