/*
 * Works out which state the lab overlay should show from the profile's troop upgrades, and asks
 * its owner to refresh when upgrades start or finish. ResolveState recomputes the state, finish
 * time and text key, and State resolves lazily on its first read. SetupHooks subscribes
 * HandleUpgrade to the troop upgrade events so it can raise OnNeedRefresh, and RemoveHooks removes
 * the same two handlers.
 */
using UnityEngine;

using System;
using System.Linq;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
 
/// <summary>
/// Used by the ProgressOverlay of the Magic Lab.
/// </summary>
public class ResearchLabProgress : IProgressOverlay
{
    public Action OnNeedRefresh { get; set; }
    /// <summary>
    /// Null until the first ResolveState, which is what lets State resolve lazily.
    /// </summary>
    ProgressState? state = null;
    /// <summary>
    /// DateTime.MinValue means no finish time is known, which the overlay treats as having no
    /// countdown.
    /// </summary>
    DateTime FinishingTime = DateTime.MinValue;
    string currentText = null;

    public ProgressState State
    {
        get
        {
            if (state == null) { ResolveState(); }
            return state.Value;
        }
    }

    public DateTime ProgressWillFinishAt
    {
        get { return FinishingTime; }
    }

    public string GetDisplayText()
    {
        return currentText;
    }

    public void OnReadyClicked()
    {
        Session.Instance.Profile.Troops.TryFinishUpgrades();
    }

    public void RemoveHooks()
    {
        if (Session.Exists && Session.Instance.Profile != null)
        {
            var t = Session.Instance.Profile.Troops;
            t.UpgradeStarted -= HandleUpgrade;
            t.UpgradeFinished -= HandleUpgrade;
        }
    }
    public void ResolveState()
    {
        // Reset at the start of every call so an earlier finish time or state never carries over;
        // without a profile the state stays DoNotShow.
        FinishingTime = DateTime.MinValue;
        state = ProgressState.DoNotShow;

        if (Session.HasProfile)
        {
            var profile = Session.Instance.Profile;
            var troops = profile.Troops;

            // Pending stages take priority over running ones: any pending stage makes the state
            // Ready.
            var pendings = troops.IteratePendingUpgradeStages().ToList();
            if (pendings.Count > 0)
            {
                // Everything stared and done now.
                state = ProgressState.Ready;
            }
            else
            {
                var upgrading = troops.IterateUpgradingStages().ToList();
                if (upgrading.Count > 0)
                {
                    currentText = "research-lab-upgrade-inprogress";
                    state = ProgressState.InProgress;

                    // Nearest ready.
                    foreach (var level in upgrading)
                    {
                        var endTime = level.GetUpgradingFinishTime();
                        // Keeps the earliest end time, with MinValue marking that no candidate has
                        // been seen yet; stages ending in 5 and 3 minutes yield the 3-minute one.
                        if (FinishingTime == DateTime.MinValue || endTime < FinishingTime)
                        {
                            FinishingTime = endTime; // we conpputed time for ending at this point.
                        }
                    }
                }
                else
                {
                    // May be available

                    // Something can be upgraded now.
                    var troopLevels = troops.GetTroopLevels();
                    foreach (var level in troopLevels)
                    {
                        var baseline = level.GetTemplate();                            
                        // The first troop that has a stage upgrade available and is not at cap
                        // gives InProgress with the available text; if no troop qualifies, the
                        // state stays DoNotShow.
                        if (baseline.IsStageUpgradeAvailable() && !baseline.IsTroopAtCap(profile))
                        {
                            state = ProgressState.InProgress;
                            currentText = "research-lab-upgrade-available";
                            break;
                        }
                    }
                }
            }
        }
    }

    public void SetupHooks()
    {
        if (Session.Exists && Session.Instance.Profile != null)
        {
            var troops = Session.Instance.Profile.Troops;
            troops.UpgradeStarted += HandleUpgrade;
            troops.UpgradeFinished += HandleUpgrade;
        }
    }

 #region Events

    /// <summary>
    /// Both upgrade events share this handler; its arguments are ignored and it only requests a
    /// refresh.
    /// </summary>
    void HandleUpgrade(int slotIndex, TroopLevelTO troopLevel)
    {
        if (OnNeedRefresh != null) { OnNeedRefresh(); }
    }

 #endregion
}
