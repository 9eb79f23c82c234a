/*
 * Main combiner lab screen, which binds to a CombinerLabPresentation model and mirrors its state
 * in name labels, star rating, locked and unlocked panels, navigation arrows and the 360-view
 * controls. Setup initialises the model, subscribes to its CombinerUpdated and Close events, and
 * hands the rank and level sub-models to their own panels. Arrow presses are forwarded to the
 * model, which raises CombinerUpdated, and that triggers RefreshState. OnDestroy undoes the
 * subscriptions and destroys the shared background scene view if it exists.
 */
using UnityEngine;

using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class CombinerLabDialog : BaseDialog, IPresentationView<CombinerLabPresentation>
{
    [SerializeField] private CombinerLabRankPanel RankPanel;
    [SerializeField] private CombinerLabLevelPanel LevelPanel;
    [SerializeField] private GameObject UnlockMoreBotsPanel;
    [SerializeField] private ButtonSymbol GetMoreBotsButton;

    [SerializeField] private UILabel[] combinerName;
    [SerializeField] private TroopStarComponent starLevel;
    [SerializeField] private CombinerViewRotater viewRotater;

    [SerializeField] private ButtonSymbol full360Btn;
    [SerializeField] private GameObject[] showOn360Avaviable;
    [SerializeField] private GameObject rightArrow;
    [SerializeField] private GameObject leftArrow;


    [SerializeField] private ResourceAmountSymbol currency;


    private CombinerLabPresentation presentation;
    /// <summary>
    /// Tracks the open 360 detail dialog, so that opening another one closes it first and its
    /// Closed handler can be removed on destroy.
    /// </summary>
    private BaseDialog combineDetailDialog;
    
    public void Setup (CombinerLabPresentation presentationModel)
    {
        presentation = presentationModel;
        presentation.Init();
        presentation.CombinerUpdated += RefreshState;
        presentation.Close += this.Close;

        if(full360Btn)
        {
            full360Btn.ResetOnClick(OnFull360BtnClicked);
        }

        presentation.SetUpBackground();

        presentation.SetViewRotator(viewRotater);

        // Both arrows are hidden when the model reports only one combiner.
        var hasMulti = presentation.HasMultipleCombiners();
        GameObjectUtils.SetActiveIfExists(rightArrow, hasMulti);
        GameObjectUtils.SetActiveIfExists(leftArrow, hasMulti);

        // The first refresh passes false, so Setup3DCombiner is not called from here; the 3D model
        // is rebuilt only when CombinerUpdated reports a new combiner.
        RefreshState(false);


        if (RankPanel)
        {
            RankPanel.Setup( presentation.RankPresentation );
        }

        if (LevelPanel)
        {
            LevelPanel.Setup( presentation.LevelPresentation );
        }

        if (GetMoreBotsButton)
        {
            GetMoreBotsButton.ResetOnClick((sym) => presentation.GetMoreBots());
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Sound.SwitchMusic(Sound.Music.Spaceship);
    }

    private void OnDestroy ()
    {
        if(DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance)
        {
            Destroy(DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.gameObject);
        }

        presentation.Close -= this.Close;
        presentation.CombinerUpdated -= RefreshState;

        if (combineDetailDialog)
        {
            combineDetailDialog.Closed -= On360ViewDialogClosed;
        }
    }

    private void RefreshState (bool newCombiner)
    {
        for (int i = 0; i < combinerName.Length; i++)
        {
            UILabel label = combinerName[i];
            if (label != null)
            {
                label.text = presentation.CombinerName;
            }
        }

        if (starLevel != null)
        {
            starLevel.SetStars(presentation.StarRating);
        }

        presentation.UpdateState();

        if (newCombiner)
        {
            presentation.Setup3DCombiner();
        }

        var combiner = presentation.CurrentCombiner;

        // The two conditions are opposites, so a locked combiner shows the unlock-more-bots panel
        // and any other combiner shows the level panel.
        GameObjectUtils.SetActiveIfExists(UnlockMoreBotsPanel, combiner.UnlockStatus == Combiner.UnlockState.Locked);
        GameObjectUtils.SetActiveIfExists(LevelPanel, combiner.UnlockStatus != Combiner.UnlockState.Locked);


        // Every object in showOn360Avaviable is switched on or off together.
        GameObjectUtils.SetAllActive(presentation.CanGoTo360Mode(), showOn360Avaviable);
    }

    public void RightArrow()
    {
        presentation.RightArrow();
    }

    public void LeftArrow()
    {
        presentation.LeftArrow();
    }

    private void OnFull360BtnClicked(ButtonSymbol action)
    {
        TryShowFull360();
    }

    public bool TryShowFull360()
    {
        // Any detail dialog that is already open is closed before a new one is requested.
        if (combineDetailDialog)
		{
			combineDetailDialog.Close ();
		}

        if (presentation.CanGoTo360Mode())
        {
            // Returns true only when the model actually produced a dialog; otherwise the field may
            // be left null and false is returned.
            combineDetailDialog = presentation.ShowCombinerDetailDialog;
            if (combineDetailDialog)
            {
                combineDetailDialog.Closed += On360ViewDialogClosed;
                return true;
            }
        }
        return false;
    }

    private void On360ViewDialogClosed(SABaseDialog dialog)
    {
        // Once the detail view closes, the model is asked to bring the combiner back into the lab
        // view.
        presentation.CombineInView();
    }

    public override bool HasBlurredBackground
    {
        // Returns false so that this dialog gets no blurred background.
        get { return false; }
    }
}
