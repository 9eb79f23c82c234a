/*
 * Dialog that presents the result of a combiner upgrade. Setup stores the presentation model, then
 * fills the portrait, state label and stars. It shows only the sub-panels (level upgrade, rank up,
 * unlock) whose part of the model is non-null and configures each from that part, then asks the
 * presentation to set up the troop camera. Close closes the dialog and then the presentation. An
 * animation event starts the VFX stagger on whichever sub-panels are active.
 */
using UnityEngine;
using com.torvinex.wolf.config;

internal class CombinerUpgradeDialog : BaseDialog, IPresentationView<CombinerUpgradePresentation>
{
    [SerializeField]
    private PortraitPanelSymbol combinerPortrait;
    [SerializeField]
    private CombinerUpgradeLevel upgradeLevel;
    [SerializeField]
    private CombinerRankUp rankUp;
    [SerializeField]
    private CombinerUnlock unlock;

    [SerializeField]
    private UILabel CombinerStateLabel;
    [SerializeField]
    private TroopStarComponent starLevel;

    private CombinerUpgradePresentation presentation;

    // Use this for initialization
    public void Setup(CombinerUpgradePresentation presentation)
    {
        this.presentation = presentation;
        if (combinerPortrait)
        {
            combinerPortrait.SetTemplate(presentation.combiner);
        }
        SetUpCombinerState(presentation);

        presentation.SetUpTroopCamera();
    }

    private void SetUpCombinerState(CombinerUpgradePresentation presentation)
    {
        if (CombinerStateLabel != null)
        {
            CombinerStateLabel.text = presentation.CombinerStateText;
        }
        if (starLevel != null)
        {
            starLevel.SetStars(presentation.StarRating);
        }
        // Visibility follows the model part, and a panel's Setup runs only when both the panel and
        // its part exist.
        GameObjectUtils.SetActiveIfExists(upgradeLevel, presentation.upgradeLevel != null);
        if (upgradeLevel != null && presentation.upgradeLevel != null)
        {
            upgradeLevel.Setup(presentation.upgradeLevel);
        }
        GameObjectUtils.SetActiveIfExists(rankUp, presentation.rankUp != null);
        if (rankUp != null && presentation.rankUp != null)
        {
            rankUp.Setup(presentation.rankUp);
        }
        GameObjectUtils.SetActiveIfExists(unlock, presentation.unlock != null);
        if (unlock != null && presentation.unlock != null)
        {
            unlock.Setup(presentation.unlock);
        }

        
    }

    /// <summary>
    /// The base dialog closes first, then the presentation; presentation is only assigned in Setup,
    /// so Setup must have run before Close.
    /// </summary>
    public override void Close()
    {
        base.Close();
        presentation.Close();
    }

    #region Animation Events
    /// <summary>
    /// Invoked by name from an animation event; the activeSelf checks reflect the choices made in
    /// SetUpCombinerState.
    /// </summary>
    protected void OnFinishedAnimation()
    {
        if (upgradeLevel != null && upgradeLevel.gameObject.activeSelf)
        {
            ActivateVFX(upgradeLevel.gameObject);
        }
        if (rankUp != null && rankUp.gameObject.activeSelf)
        {
            ActivateVFX(rankUp.gameObject);
        }
        if (unlock != null && unlock.gameObject.activeSelf)
        {
            ActivateVFX(unlock.gameObject);
        }
    }
    /// <summary>
    /// Panels without a VFXStagger component are skipped.
    /// </summary>
    private void ActivateVFX(GameObject panel)
    {
        VFXStagger vfxStagger = panel.GetComponent<VFXStagger>();
        if (vfxStagger != null)
        {
            vfxStagger.Activate();
        }
    }
    #endregion
    /// <summary>
    /// This dialog opts out of the blurred backdrop.
    /// </summary>
    public override bool HasBlurredBackground
    {
        get { return false; }
    }
}
