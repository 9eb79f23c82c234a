/*
 * Panel for a combiner's rank: it shows member bot icons, a combine button with costs and
 * requirements, technique infos, the potential combine time, a get-more-bots shortcut and a timer
 * countdown. It binds to a CombinerLabRankPresentation the same way the level panel does: it
 * subscribes to CombinerUpdated, asks the model to check timer state, hooks that check to the
 * countdown's OnFinished, and then refreshes. RefreshState reapplies every part. When the model
 * can offer more bots, the get-more-bots holder replaces both the combine button and the
 * time-required row.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CombinerLabRankPanel : MonoBehaviour, IPresentationView<CombinerLabRankPresentation>
{
    [SerializeField] private CombinerMemberItem[] Members;

    [SerializeField] private MultiCostButton CombineButton;
    [SerializeField] private RequirementSymbol combinerButtonRequirements;
    [SerializeField] private TechniqueInfo[] techniqueInfos;

    [SerializeField] private GameObject timeRequiredContainer;
    [SerializeField] private UILabel timeRequiredLabel;

    [SerializeField] private Countdown Countdown;
    [SerializeField] private GameObject GetMoreBotsHolder;
    [SerializeField] private ButtonSymbol GetMoreBotsButton;

    [SerializeField] private UILabel UpgradeTitle;

    private CombinerLabRankPresentation presentation;
    
    public void Setup (CombinerLabRankPresentation presentationModel)
    {
        presentation = presentationModel;
        presentation.CombinerUpdated += RefreshState;
        // The panel subscribes before this check, so a CombinerUpdated raised by it already
        // refreshes the panel.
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
        SetMembers(); 
        SetUpCombinerLockedGetTroopsButton();
        SetUpCombineButton();
        SetupTechniqueInfos();
        SetUpTimer();
    }

    private void SetMembers()
    {
        var memberTypes = presentation.GetCombinerMemberDisplay();

        // Slots beyond the display array are hidden; for example, 4 slots with 3 entries show
        // slots 0 to 2 and hide slot 3. Null slots are skipped.
        for (int i = 0; i < Members.Length; i++)
        {
            CombinerMemberItem member = Members[i];
            if (member != null)
            {
                bool active = i < memberTypes.Length;
                if (active)
                {
                    var t = memberTypes[i];
                    member.SetUpgradePath(t.upgradePath, t.IsLocked);
                }
                member.gameObject.SetActive(active);
            }
        }
    }

    private void SetUpCombinerLockedGetTroopsButton()
    {
        // CanGetMoreBots switches between this holder and the combine button, so only one of them
        // is shown.
        GameObjectUtils.SetActiveIfExists(GetMoreBotsHolder, presentation.CanGetMoreBots);

        if (GetMoreBotsButton)
        {
            GetMoreBotsButton.ResetOnClick((sym) => 
            {
                presentation.GetMoreBotsButtonClicked();
            });
        }
    }

    private void SetUpCombineButton()
    {
        // Requirements are applied even when CombineButton is not assigned.
        CombinerButtonRequirements();

        if (CombineButton)
        {
            CombineButton.gameObject.SetActive(!presentation.CanGetMoreBots);

            CombineButton.SetupCosts(presentation.ShowOperationCosts, presentation.ButtonState);
            CombineButton.ResetOnClick(presentation.ButtonClick);
            
            string buttonText = presentation.ButtonText;
            if (buttonText != null)
            {
                CombineButton.SetText(buttonText);
            }
        }

        TimeRequired();
    }

    private void TimeRequired()
    {
        // The row needs both ShowPotentialTime and no get-more-bots offer, yet the label is still
        // written whenever ShowPotentialTime is true, even while the row is hidden.
        bool active = presentation.ShowPotentialTime && !presentation.CanGetMoreBots;
        GameObjectUtils.SetActiveIfExists(timeRequiredContainer, active);

        if (presentation.ShowPotentialTime)
        {
            timeRequiredLabel.text = presentation.PotentialTimeString;
        }
    }

    private void CombinerButtonRequirements()
    {
        if(combinerButtonRequirements)
        {
            var preds = presentation.CombineButtonRequirements;
            combinerButtonRequirements.ResetRequirements();
            combinerButtonRequirements.SetRequirements(preds, true, true);
        }
    }

    private void SetupTechniqueInfos()
    {
        var display = presentation.GetTechniques();

        for (int i = 0; i < techniqueInfos.Length; i++)
        {
            TechniqueInfo item = techniqueInfos[i];
            // Same slot pattern as the members. The last argument to Setup is true when the
            // technique is not available.
            bool active = i < display.Length;
            GameObjectUtils.SetActiveIfExists(item, active);
            if (item && active)
            {
                var tech = display[i];
                item.Setup(tech.Template, 1, presentation.CombinerDamage, !tech.IsAvailable);
            }
        }
    }

    private void SetUpTimer()
    {
        // The title changes only while a timer operation runs; otherwise it keeps its previous
        // text.
        if (UpgradeTitle != null && presentation.HaveTimerOperation)
        {
            UpgradeTitle.text = presentation.TimerTitleText;
        }

        if (Countdown != null)
        {
            if (presentation.TimerOperationFinishAt != null)
            {
                Countdown.SetTargetTime(presentation.TimerOperationFinishAt.Value);
                // If the countdown is already finished once its target is set, the model is asked
                // to check state directly instead of waiting for OnFinished.
                if(Countdown.wasFinished)
                {
                    presentation.CheckIfReadyToUpdateState();
                }
            }
        }

        GameObjectUtils.SetActiveIfExists(Countdown, presentation.HaveTimerOperation);
    }
}
