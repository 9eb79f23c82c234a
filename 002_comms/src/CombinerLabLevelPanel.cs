/*
 * Panel for a combiner's level: it shows level text, current and next-level health and damage,
 * power, the spark currency type, a level-up button with costs and requirements, and a countdown
 * for a running timer. Setup binds to a CombinerLabLevelPresentation, asks it to check whether a
 * timed operation is ready, and hooks that same check to the countdown's OnFinished. The model's
 * CombinerUpdated event drives RefreshState, which reapplies stats, currency, button and timer in
 * that order.
 */
using com.torvinex.wolf.config;
using UnityEngine;


public class CombinerLabLevelPanel : MonoBehaviour, IPresentationView<CombinerLabLevelPresentation>
{
    [SerializeField] private UILabel Level;

    [SerializeField] private SimpleStatBarSymbol Health;
    [SerializeField] private SimpleStatBarSymbol Damage;

    [SerializeField] private MultiCostButton LevelUpButton;
    [SerializeField] private GameObject GreyButton;
    [SerializeField] private GameObject TimeToUnlockHolder;
    [SerializeField] private UILabel TimeToUnlockLabel;
    [SerializeField] private UILabel PowerLabel;

    [SerializeField] private Countdown Countdown;
    [SerializeField] private ResourceAmountSymbol SparkCurrency;
 
    private CombinerLabLevelPresentation presentation;

    public void Setup (CombinerLabLevelPresentation presentationModel)
    {
        presentation = presentationModel;
        presentation.CombinerUpdated += RefreshState;
        // The panel subscribes before this check, so any CombinerUpdated raised by the check
        // already refreshes it.
        presentation.CheckIfReadyToUpdateState();

        Countdown.OnFinished += presentation.CheckIfReadyToUpdateState;

        RefreshState(false);
    }

    public void OnDestroy ()
    {
        presentation.CombinerUpdated -= RefreshState;
    }

    private void RefreshState (bool newCombiner)
    {
        SetStats();
        SetCurrency();
        SetButton();
        SetUpTimer();
    }

    private void SetStats ()
    {
        Level.text = presentation.LevelText;

        TimeToUnlockLabel.text = presentation.TotalTimeToLevelUp;

        Health.SetValue(presentation.CombinerHealth);
        Damage.SetValue(presentation.CombinerDamage);

        // At max level there is no next value, so both secondary labels show the model's max text
        // instead.
        if (!presentation.MaxLevel)
        {
            Health.SetSecondaryValue(presentation.CombinerNextHealth);
            Damage.SetSecondaryValue(presentation.CombinerNextDamage);
        }
        else
        {
            string max = presentation.MaxText;
            Health.InternalSecondaryValueLabel.text = max;
            Damage.InternalSecondaryValueLabel.text = max;
        }

        if (PowerLabel != null)
        {
            PowerLabel.text = presentation.Power.ToString();
        }
    }

    private void SetButton()
    {
        // The time holder shows only when levelling up is possible and not disabled, and the grey
        // button shows whenever it is disabled.
        GameObjectUtils.SetActiveIfExists(TimeToUnlockHolder, presentation.CanLevelUp && !presentation.DisableLevelUpButton);
        GameObjectUtils.SetActiveIfExists(GreyButton, presentation.DisableLevelUpButton);
        LevelUpButton.SetupCosts(presentation.ButtonCosts, presentation.ButtonState);
        LevelUpButton.ResetOnClick(presentation.LevelUpButtonClick);

        // A null ButtonText keeps whatever text the button already has.
        if (presentation.ButtonText != null)
        {
            LevelUpButton.SetText(presentation.ButtonText);
        }

        ButtonRequirements();
    }

    private void ButtonRequirements()
    {
        // The requirement symbol is optional. Its requirements are reset and then set again on
        // every refresh.
        RequirementSymbol requirementSymbol = LevelUpButton.GetComponent<RequirementSymbol>();
        if (requirementSymbol != null)
        {
            requirementSymbol.ResetRequirements();
            requirementSymbol.SetRequirements(presentation.LevelUpRequirements, true, true);
        }
    }

    private void SetUpTimer()
    {
        if (Countdown != null)
        {
            // With no finish time the countdown keeps its previous target, but it is hidden anyway
            // unless HaveTimerOperation is true.
            if (presentation.TimerOperationFinishAt != null)
            {
                Countdown.SetTargetTime(presentation.TimerOperationFinishAt.Value);
            }
        }

        GameObjectUtils.SetActiveIfExists(Countdown, presentation.HaveTimerOperation);
    }

    private void SetCurrency()
    {
        if (SparkCurrency != null)
        {
            SparkCurrency.SetType(presentation.SparkCurrency);
        }
    }

}
