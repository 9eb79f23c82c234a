/*
 * Drives the context panel of the combiner lab building. The panel shows a combiner portrait and
 * name, status and description texts, an activate button with costs and requirements, and two
 * countdowns. Populate caches the profile's combiner collection and its active and upgrading
 * combiners, draws the portrait, then calls RefreshState. RefreshState recomputes every other part
 * from the building template's combinerActivation and the cached values. It runs again when the
 * collection raises OnActivated and, through Update, whenever the collection's Activated flag
 * differs from the cached activated field. Pressing the button enqueues an activation command for
 * one combiner, chosen directly or through a selector dialog.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class CanvasContextCombinerLab : CanvasContextBase
{
  private const string COMBINER_ACTIVATED_SFX_ID = "combiner_activated";

  [SerializeField]
  private GameObject NotInUseHolder;

  [SerializeField]
  private MultiCostButton ActivateButton;

  [SerializeField]
  private GameObject GreyButton;

  [SerializeField]
  private GameObject LabActiveHolder;

  [SerializeField]
  private Countdown LabActiveCountdown;

  [SerializeField]
  private UIScalingSprite portrait;

  [SerializeField]
  private UILabel combinerName;

  [SerializeField]
  private UILabel CombinerDescription;

  [SerializeField]
  private UILabel CombinerStatus;

  [SerializeField]
  private GameObject CombinerCountdownHolder;

  [SerializeField]
  private Countdown CombinerCountdown;
  

  [SerializeField]
  private GameObject LabDescription;

  /// <summary>
  /// Combiner whose portrait and name are on show; RefreshState replaces it and redraws them when
  /// the collection reports a different active combiner.
  /// </summary>
  private ICombiner ActiveCombiner;
  
  /// <summary>
  /// Read only in Populate, so RefreshState keeps using the combiner taken when the panel was
  /// filled; it drives the status label, the state countdown and whether the countdown holder is
  /// shown.
  /// </summary>
  private ICombiner UpgradingCombiner;

  private IPlayerCombiners Combiners;

  /// <summary>
  /// Last Activated value seen by RefreshState; Update compares the collection against it to detect
  /// a change.
  /// </summary>
  private bool activated;

  bool MultipleCombiners
  {
    get { return ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.MultipleCombiners); }
  }

  public override void Populate(TileEntity entity)
  {
    base.Populate(entity);

    if (Session.HasProfile)
    {
      Combiners = Session.Instance.Profile.Combiners;
      ActiveCombiner = Combiners.ActiveCombiner;
      UpgradingCombiner = Combiners.UpgradingCombiner;
      // Removed again in OnDestroy so the collection stops calling RefreshState on this panel once
      // it is destroyed.
      Combiners.OnActivated += RefreshState;
    }

    // Draws portrait and name up front; afterwards RefreshState redraws them only when the active
    // combiner changes.
    SetCombiner(ActiveCombiner);
    RefreshState();
  }

  void OnDestroy()
  {
    if (Combiners != null)
    {
      Combiners.OnActivated -= RefreshState;
    }
  }
  
  // update each frame is ok because this is limited to when the dialog is open
  void Update() {
    // Refreshes only when Activated changes, so a steady state costs one comparison per frame.
    if (Combiners != null) {
      bool combinerUnlockStatus = Combiners.Activated;
      if (combinerUnlockStatus != activated) {
        RefreshState();
      }
    }
  }

  public void OpenLab()
  {
    Session.Instance.Scenes.ShowCombinerLabDialog();
  }

  private void SetCombiner(ICombiner combiner) {
    // With no active combiner the first combiner stands in, and its portrait is turned grey.
    var greyOut = combiner == null;

    if (greyOut) {
      combiner = Combiners.FirstCombiner;
    }

    if (combiner != null) {
      if (portrait!= null) {
         // Clears grey left from an earlier call before the new sprite is loaded.
         if (!greyOut) {
           UIUtils.CleanGrayscale(portrait);
         }
        ResourceLoader.Instance.LoadUrlOrAssetIntoWithBounds(
              portrait, 
              string.Empty, 
              combiner.IdentityTemplate.portraitSprite_id,
              null, 
              true,
              () => 
              {
                  // The load callback can run after the panel is gone, so the portrait is checked
                  // again; grey is applied here so that it acts on the freshly loaded sprite.
                  if (portrait != null) {
                     if (greyOut) {
                      UIUtils.Grayscale(portrait);
                    }
                }
              }
        );
      }
      if (combinerName != null) {
        var name_key = EntityTemplateCommonUtils.GetName(combiner.LevelTemplate);
        combinerName.text = Lang.Tran(name_key, name_key);
      }
    }
  }

  private void RefreshState() {
    CombinerActivationTemplate activationCost = buildingTemplate.combinerActivation;
    // Activation is offered only when the building template has an activation entry; this flag
    // feeds the description, the grey button and whether a click handler is set.
    bool canBeActivated = (activationCost != null);

    if (Combiners != null) {
      activated = Combiners.Activated;

      ICombiner newActiveCombiner = Combiners.ActiveCombiner;
      if (ActiveCombiner != newActiveCombiner) {
        ActiveCombiner = newActiveCombiner;
        SetCombiner(ActiveCombiner);
      }
    }

    // The status label is set before SetCombinerButtonState calls UpgradingCombiner.UpdateState,
    // so it reflects the state before that update, while the UI elements and countdowns read it
    // afterwards.
    SetCombinerStatusLabel();
    SetCombinerDescription(canBeActivated);
    SetCombinerButtonState(canBeActivated, activationCost);
    SetUpLabActiveCountdown();
    SetCombinerStateCountDown();
  }

  private void SetCombinerStatusLabel() {
    // Checks unlocking, then leveling up, then ranking up, and shows the first that holds; when
    // none holds the label keeps its earlier text.
    if (UpgradingCombiner != null) {
      if (UpgradingCombiner.UnlockStatus == Combiner.UnlockState.Unlocking) {
        CombinerStatus.text = Lang.Tran("context-combiner-unlocking", "Combiner Unlocking");
      } else if (UpgradingCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp) {
        CombinerStatus.text = Lang.Tran("context-combiner-leveling-up", "Combiner Leveling Up");
      } else if (UpgradingCombiner.RankUpStatus == Combiner.RankUpState.RankingUp) {
        CombinerStatus.text = Lang.Tran("context-combiner-ranking-up", "Combiner Ranking Up");
      }
    }
  }

  private void SetCombinerDescription(bool canBeActivated) {
    if (CombinerDescription != null) {
      if (Combiners.Activated) {
        CombinerDescription.text = Lang.Tran("context-combiner-activated", "Combiner activated");
      } else if (canBeActivated) {
        CombinerDescription.text = Lang.Tran("context-combiner-activate-now", "Activate Combiner Now");
      } else {
        CombinerDescription.text = Lang.Tran("context-combiner-not-ready", "Combiner Not Ready");
      }
    }
  }

  private void SetCombinerButtonState(bool canBeActivated, CombinerActivationTemplate activationCost) {
    var displayCombinerStateTimeRemaining = false;

    if (UpgradingCombiner != null) {
      UpgradingCombiner.UpdateState();
      displayCombinerStateTimeRemaining = DisplayCombinerStateTimeRemaining();
    }
    // && binds tighter than ||, so this is true when the collection says it can't be activated, or
    // when the template has no activation entry and the lab isn't active. For example, with no
    // entry and activated true it is false unless CanBeActivated is false.
    var timeLeft = !canBeActivated && !activated || !Combiners.CanBeActivated;
    var disabled = !HaveEnoughResources(activationCost) || timeLeft || !IsCombinerUnlocked();

    // The grey button is shown while resources fall short, timeLeft holds, or no combiner is
    // unlocked.
    GameObjectUtils.SetActiveIfExists(GreyButton, disabled);

    SetUpActiveButton(canBeActivated, activationCost);
    SetActiveUIElements(displayCombinerStateTimeRemaining);
  }

  private void ActivateCombiner(ICombiner combiner) {
    FactionUtils.PostSoundEvent(COMBINER_ACTIVATED_SFX_ID, true);
    // The sound is posted before the command is queued, without waiting on the command's result.
    comms.ActivateCombinerLabCommand.CreateAndEnqueue(buildingTemplate.combinerActivation, combiner);
  }

  public bool IsCombinerUnlocked() {
    return Combiners.HasUnlockedACombiner();
  }

  private bool DisplayCombinerStateTimeRemaining() {
    // Unlike the status label this also counts Locked, so a locked combiner still shows the
    // countdown holder as long as some combiner is unlocked.
    return UpgradingCombiner.UnlockStatus == Combiner.UnlockState.Locked
        || UpgradingCombiner.UnlockStatus == Combiner.UnlockState.Unlocking
        || UpgradingCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp
        || UpgradingCombiner.RankUpStatus == Combiner.RankUpState.RankingUp;
  }

  private void SetUpActiveButton(bool canBeActivated, CombinerActivationTemplate activationCost) {

    if (ActivateButton != null) {
      SetActiveButtonCosts(activationCost);
      SetActiveButtonRequirements(activationCost);

      ActivateButton.SetText(Lang.Tran("button-combiner-activate", "Activate"), true);

      // With the flag off, a click activates the first combiner captured at this point. With it
      // on, a selector dialog receives ActivateCombiner as its callback together with the cost.
      if (canBeActivated) {
        if (!ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.MultipleCombiners)) {
          var combiner = Combiners.FirstCombiner;
          ActivateButton.ResetOnClick((button) => { ActivateCombiner(combiner); });
        } else {
          ActivateButton.ResetOnClick((button) => { ActivateCombinerSelectorDialog.Show(ActivateCombiner, activationCost); });
        }
      }
    }
  }

  private void SetActiveButtonCosts(CombinerActivationTemplate activationCost) {
    if (activationCost != null) {
      var resources = CombinerUtils.ActivationResources(activationCost);
      ActivateButton.SetupCosts(resources, MultiCostButton.ButtonUse.Cap);
    }
  }

  private bool HaveEnoughResources(CombinerActivationTemplate activationCost) {
    var resources = CombinerUtils.ActivationResources(activationCost);
    // Needs at least two entries. Activation counts as affordable when the first amount is not
    // below the second: 120 against 100 gives true, 80 against 100 gives false. A null list counts
    // as not enough.
    return !(resources == null || resources[0].amount < resources[1].amount);
  }

  private void SetActiveButtonRequirements(CombinerActivationTemplate activationCost) {
    var requirements = ActivateButton.GetComponent<RequirementSymbol>();
    if (requirements != null) {
      requirements.ResetRequirements();
      if (activationCost != null) {
        var requirementCost = Requirements.GetCostsPredicate(activationCost.costs, Session.Instance.Profile, 1);
        requirements.SetRequirements(requirementCost, true, true);
      }
    }
  }


  private void SetActiveUIElements(bool displayCombinerStateTimeRemaining) {
    GameObjectUtils.SetActiveIfExists(LabActiveHolder, activated);
    GameObjectUtils.SetActiveIfExists(NotInUseHolder, !activated);

    var isCombinerUnlocked = IsCombinerUnlocked();
    // The countdown holder and CombinerDescription are exact opposites. The countdown shows only
    // when a state with time remaining exists and some combiner is unlocked; the description shows
    // otherwise.
    var displayCombinerCountdown = displayCombinerStateTimeRemaining && isCombinerUnlocked;

    GameObjectUtils.SetActiveIfExists(CombinerCountdownHolder, displayCombinerCountdown);
    GameObjectUtils.SetActiveIfExists(CombinerDescription, (!displayCombinerStateTimeRemaining) || (!isCombinerUnlocked));
    GameObjectUtils.SetActiveIfExists(LabDescription, !displayCombinerCountdown);
  }

  private void SetUpLabActiveCountdown()  {
    var userProfile = Session.Instance.Profile;
    var userProfileCombiners = userProfile.Combiners;

    if (LabActiveCountdown) {
      // Reads the combiners from the session profile directly rather than from the cached
      // collection.
      LabActiveCountdown.SetTargetTime(userProfileCombiners.ActivatedUntil);
    }
  }

  private void SetCombinerStateCountDown() {
    if (CombinerCountdown && UpgradingCombiner != null) {
      // Later checks overwrite earlier ones, so if several states hold, rank-up wins over level-up
      // and level-up over unlocking, the reverse of the status label's order. If none holds, the
      // countdown keeps its previous target.
      DateTime? combinerStateTimeLeft = null;

      if (UpgradingCombiner.UnlockStatus == Combiner.UnlockState.Unlocking) {
        combinerStateTimeLeft = UpgradingCombiner.UnlockTime;
      }
      if (UpgradingCombiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp) {
        combinerStateTimeLeft = UpgradingCombiner.LevelUpFinishTime;
      }
      if (UpgradingCombiner.RankUpStatus == Combiner.RankUpState.RankingUp) {
        combinerStateTimeLeft = UpgradingCombiner.RankUpFinishTime;
      }

      if (combinerStateTimeLeft != null) {
        CombinerCountdown.SetTargetTime((DateTime)combinerStateTimeLeft);
      }
    }
  }
}
