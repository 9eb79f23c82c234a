using System;
using System.Linq;

using UnityEngine;

/// <summary>
/// (prototype) A progress overlay that allows the player to move to view the UI new dialog/scene for progressing the combiner.
/// </summary>
public class CombinerLabProgress : IProgressOverlay
{

    /// <summary>
    /// This stores the overaly's state.
    /// It can be initially overridden by resolveState() when the button is first requested, but thereafter used to observe state changes in proile.
    /// </summary>
    private ProgressState? state = null;

    /// <summary>
    /// The combiner which is first actively unlocking or levelling.
    /// If one is not found then it will have the first combiner found.
    /// </summary>
    private ICombiner CurrentCombiner = null;

    /// <summary>
    /// The player combiners within the player profile.
    /// </summary>
    private IPlayerCombiners Combiners;

    /// <summary>
    /// The DateTime that should be shown as the end for countdown time.
    /// </summary>
    private DateTime FinishingTime;

    /// <summary>
    /// The TranKeys for the current text. These may change with CurrentCombiner status changes.
    /// They set by adjustProgressDisplayToState, which is triggered by the HandleChange callback.
    /// </summary>
    private string currentText;

    /// <summary>
    /// Called when the Progress information is probably changed and the overlay UI should be refreshed. Can be used to auto-show or hide itself.
    /// </summary>
    public System.Action OnNeedRefresh { get; set; }

    /// <summary>
    /// Returns the text for the current progress.
    /// </summary>
    public string GetDisplayText()
    {
        return currentText;
    }


    /// <summary>
    /// Called if the ProgressOverlay is there to be clicked on. Used to decide what to do with the taps.
    /// </summary>
    public void OnReadyClicked()
    {
        // Every tap opens the combiner lab dialog, whatever the current state.
        Session.Instance.Scenes.ShowCombinerLabDialog();
    }

    /// <summary>
    /// In the SetupHooks, we add callbacks for change notification from the profile objects.
    /// </summary>
    public void SetupHooks()
    {
        UserProfile profile = Session.Instance.Profile;
        if (profile != null)
        {
            // The combiner list is captured here, and ResolveState depends on it, so SetupHooks
            // must run before State is read.
            profile.Combiners.OnCombinerUpdated += HandleCombinerChange;
            profile.Combiners.OnActivated += HandleChange;
            Combiners = profile.Combiners;

            ResolveState();
        }
    }

    /// <summary>
    /// In the RemoveHooks, we remove the callbacks for change notification from the profile objects.
    /// </summary>
    public void RemoveHooks()
    {
        UserProfile profile = Session.Exists ? Session.Instance.Profile : null;
        if (profile != null)
        {
            profile.Combiners.OnCombinerUpdated -= HandleCombinerChange;
            profile.Combiners.OnActivated -= HandleChange;
        }
    }

    /// <summary>
    /// This private internal method to determing the CurrentCombiner.
    /// </summary>
    private ICombiner EstablishCurrentCombiner()
    {
        ICombiner ret = Combiners.ActiveCombiner;
        if (ret == null)
        {
            ret = Combiners.FirstCombiner;
        }
        return ret;
    }


    /// <summary>
    /// Method to determine what the overlay state is.
    /// Uses the above EstablishCurrentCombiner method and looks at the states of the combiner.
    /// </summary>
    public void ResolveState()
    {
        CurrentCombiner = EstablishCurrentCombiner();
        // MinValue remains for states that have no countdown.
        FinishingTime = DateTime.MinValue;
        if (CurrentCombiner != null)
        {
            // Runs before the status checks so they see the combiner's state as updated by this
            // call.
            CurrentCombiner.CheckIfReadyToUpdateState();

            // Player unlocked and level 1, but opened the lab and left it already (before seeing it was unlocked).
            // This provides an update to inform the player to finish unlocking.
            if ((CurrentCombiner.UnlockStatus == Combiner.UnlockState.CanCompleteUnlock) ||
                (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.ReadyToComplete) ||
                (CurrentCombiner.RankUpStatus == Combiner.RankUpState.ReadyToComplete))
            {
                state = ProgressState.Ready;
            }
            else if (CurrentCombiner.UnlockStatus == Combiner.UnlockState.Unlocking)
            {
                // Player is waiting for the combiners to unlock.
                state = ProgressState.InProgress;
                // The server times are Unix timestamps and are converted for the countdown.
                FinishingTime = DateUtils.UnixTimeStampToDateTime(CurrentCombiner.LevelTO.willUnlockAtTime);
                currentText = "combiner-lab-unlocking-combiner";
            }
            else if (CurrentCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp)
            {
                // Player is waiting for the combiners to level-up.
                state = ProgressState.InProgress;
                FinishingTime = DateUtils.UnixTimeStampToDateTime(CurrentCombiner.LevelTO.willFinishUpgradeAtTime);
                currentText = "combiner-lab-levelling-combiner";
            }
            else if (CurrentCombiner.RankUpStatus == Combiner.RankUpState.RankingUp)
            {
                // Player is waiting for the combiners to rank-up.
                state = ProgressState.InProgress;
                FinishingTime = DateUtils.UnixTimeStampToDateTime(CurrentCombiner.LevelTO.willFinishRankUpAtTime);
                currentText = "combiner-lab-ranking-combiner";
            }
            else if (Combiners.Activated)
            {
                // Player is waiting for the combiners to unleashed.
                state = ProgressState.InProgress;
                FinishingTime = Combiners.ActivatedUntil;
                currentText = "combiner-lab-active";
            }
            else if (Combiners.CanBeActivated)
            {
                // They can be unleashed, so let's show an unleash ready thingy.
                state = ProgressState.Inactive;
                currentText = "combiner-lab-inactive";
            }
            else
            {
                // Ready and DoNotShow leave currentText unchanged, so it still holds the previous
                // state's key.
                state = ProgressState.DoNotShow;
            }
        }
        else
        {
            state = ProgressState.DoNotShow;
        }
    }

    /// <summary>
    /// Return the state. Default the overlay method.
    /// </summary>
    public ProgressState State
    {
        get
        {
            // The state is resolved lazily once; after that, only an explicit ResolveState call
            // updates it.
            if (state == null)
            {
                ResolveState();
            }

            return (ProgressState)state;
        }
    }


    /// <summary>
    /// Returns the DateTime that the display progress should be shown as counting to.
    /// </summary>
    public DateTime ProgressWillFinishAt
    {
        get
        {
            return FinishingTime;
        }
    }


    /// <summary>
    /// The HandleChange callback is called when the Combiners thinks its state has changed.
    /// This does a few things:
    /// - Allows an updaate of the text to shown.
    /// </summary>
    private void HandleChange()
    {
        // Change events only ask the UI to refresh; they do not resolve the state again.
        if (OnNeedRefresh != null)
        {
            OnNeedRefresh();
        }
    }


    private void HandleCombinerChange(ICombiner combiner)
    {
        HandleChange();
    }

}
