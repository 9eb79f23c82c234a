/*
 * Shows the player's combiners in a pooled grid, lets the user pick one that is ready to use, and
 * passes that pick to a caller-supplied callback when the activate button is pressed, then closes.
 * Show loads the prefab, adds it to the root UI and stores the callback and the activation cost.
 * Start then reads the combiners from the session profile if one exists, wires up the button and
 * fills the grid. The current pick is held in ActiveCombiner, and every grid item's handler is
 * chained onto UpdateSelected so that all items hear about a new selection.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class ActivateCombinerSelectorDialog : BaseDialog
{
    [SerializeField] CombinerSelectorItem ItemPrefab;
    [SerializeField] SAPooledUITable Grid;
    [SerializeField] ButtonSymbol ActivateButton;
    [SerializeField] ResourceAmountSymbol Cost;

    Action<ICombiner> onCombinerSelected;
    CombinerActivationTemplate activationCost;

    /// <summary>
    /// Stays null until TrySelectCombiner accepts a combiner; UpdateButtonState bases the button's
    /// text and enabled state on it.
    /// </summary>
    ICombiner ActiveCombiner;
    IPlayerCombiners Combiners;
    ICombiner CurrentSelection;
    /// <summary>
    /// Populate adds each item's handler here before that item can trigger a selection, so the
    /// delegate already has a handler whenever TrySelectCombiner invokes it.
    /// </summary>
    Action<ICombiner> UpdateSelected;

    protected override void Start()
    {
        base.Start();

        // Without a profile, Combiners stays null and Populate leaves the grid empty, while the
        // button is still set up in its disabled "Select Combiner" state.
        if (Session.HasProfile)
        {
            Combiners = Session.Instance.Profile.Combiners;
        }

        SetUpButton();
        Populate();
    }

    void Populate()
    {
        bool anySelected = false;
        if (Combiners != null)
        {
            // anySelected is captured by the lambda, so only the first ready combiner in grid
            // order is selected automatically; for example, with [not ready, ready, ready] the
            // second one becomes active.
            Grid.Populate(ItemPrefab, Combiners.Combiners, (gridItem, combiner) => {
                UpdateSelected += gridItem.CombinerUpdate;
                gridItem.Setup(combiner, TrySelectCombiner);
                
                // Select the first combiner
                if (!anySelected && combiner.ReadyToUse())
                {
                    TrySelectCombiner(combiner);
                    anySelected = true;
                }
            });
        }
    }

    public static ActivateCombinerSelectorDialog Show(Action<ICombiner> onCombinerSelected, CombinerActivationTemplate activationCost)
    {
        UnityEngine.Object resPrefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.activateCombinerSelectorDialog);
        ActivateCombinerSelectorDialog dialog = RootUI.AddDialogPrefab(resPrefab).GetComponent<ActivateCombinerSelectorDialog>();
        dialog.onCombinerSelected = onCombinerSelected;
        dialog.activationCost = activationCost;
        return dialog;
    }

    void TrySelectCombiner(ICombiner combiner)
    {
        // A combiner that is not ready to use is ignored, so clicking it leaves the previous
        // selection and the button state unchanged.
        if (combiner != null && combiner.ReadyToUse())
        {
            ActiveCombiner = combiner;
            UpdateSelected(ActiveCombiner);
            UpdateButtonState();
        }
    }

    void TryActivateCombiner()
    {
        // With nothing selected a click does nothing. With a selection the callback is optional,
        // but the dialog closes either way.
        if (ActiveCombiner != null)
        {
            if (onCombinerSelected != null)
            {
                onCombinerSelected(ActiveCombiner);
            }

            Close();
        }
    }

    void UpdateButtonState()
    {
        if (ActivateButton != null)
        {
            bool selected = ActiveCombiner != null;

            if (selected)
            {
                ActivateButton.SetText(Lang.Tran("button-combiner-selector-activate", "Activate"));
                ActivateButton.Enable();
            }
            else
            {
                ActivateButton.SetText(Lang.Tran("button-combiner-selector-disabled", "Select Combiner"));
                ActivateButton.Disable();
            }
        }
    }

    void SetUpButton()
    {
        // Only the first cost entry is shown. A missing template or an empty costs array leaves
        // the Cost symbol untouched.
        bool anyCosts = Cost != null && activationCost != null && activationCost.costs.Length > 0;
        if (anyCosts)
        {
            Cost.SetCost(activationCost.costs[0]);
        }

        if (ActivateButton != null)
        {
            ActivateButton.ResetOnClick((b) => TryActivateCombiner());
        }
        // This runs before Populate, so the button starts disabled; a ready combiner auto-selected
        // in Populate then enables it.
        UpdateButtonState();
    }
}
