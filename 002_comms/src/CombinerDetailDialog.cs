/*
 * Opens a detail dialog for a combiner and ties its 3D view to the shared troop background scene.
 * Show loads the prefab and adds it to the root UI, then Setup runs. Setup configures the orbit
 * camera controller against that background, fills every portrait panel, and snapshots the
 * background's camera positions. Close runs the base close first, then animates the background
 * camera back to its central position.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class CombinerDetailDialog : BaseDialog
{
    [SerializeField] private PortraitPanelSymbol[] portraits;
    [SerializeField] private CombinerViewRotater viewRotater;

    public static CombinerDetailDialog Show(ICombiner combiner)
    {
        // When the shared config yields null, the baked config's prefab reference is used instead.
        var asset = Config.Shared.uiConfig.combinerDetailDialogPrefab ?? Config.SharedBaked.uiConfig.combinerDetailDialogPrefab;
        var prefab = ResourceLoader.Instance.Load(asset);
        var dialog = RootUI.AddDialogPrefab<CombinerDetailDialog>(prefab);
        dialog.Setup(combiner);
        return dialog;
    }

    void Setup(ICombiner combiner)
    {
        if (viewRotater)
        {
            var troopBackgroundView = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
            if (troopBackgroundView)
            {
                // This start value does not last: the Setup call below keeps its default
                // captureDistance of true and replaces targetDistance with the measured
                // camera-to-container distance, so only the min and max bounds set here remain.
                viewRotater.targetDistance = GameFeatures.Instance.TeamScreen_combinerMaxTargetDistance;
                viewRotater.minTargetDistance = GameFeatures.Instance.TeamScreen_combinerMinTargetDistance;
                viewRotater.maxTargetDistance = GameFeatures.Instance.TeamScreen_combinerMaxTargetDistance;

                viewRotater.Setup(troopBackgroundView.Camera.transform, troopBackgroundView.TroopContainer.transform);
                // While the player drags, the background's own camera animation is paused and is
                // resumed on release, so only the rotater moves the camera.
                viewRotater.OnDragStart += troopBackgroundView.DisableCameraAnimation;
                viewRotater.OnDragStop += troopBackgroundView.EnableCameraAnimation;
            }
        }

        if (portraits != null)
        {
            foreach (var p in portraits)
            {
                p.SetTemplate(combiner);
            }
        }

        CaptureCameraPosition(combiner);
    }

    /// <summary>
    /// Records the background camera pose before any orbiting so that ResetCameraPosition has a
    /// pose to return to; the combiner argument is not read.
    /// </summary>
    void CaptureCameraPosition(ICombiner combiner)
    {
        var troopBackgroundView = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
        if (troopBackgroundView)
        {
            troopBackgroundView.CaptureCameraPositions();
        }
    }

    void ResetCameraPosition()
    {
        var troopBackgroundView = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
        if (troopBackgroundView)
        {
            // Moves the background camera to its central position over 0.5 seconds.
            troopBackgroundView.AnimateToCentralPosition(0.5f);
        }
    }

    /// <summary>
    /// Passes a tap on the troop view to the lab view's combine/decombine toggle, and does nothing
    /// when no lab view instance exists.
    /// </summary>
    public void TroopViewTapped()
    {
        CombinerLabView labView = CombinerLabView.InstanceAsCombinerView;
        if (labView)
        {
            labView.TryToggleCombineDecombine();
        }
    }

    public override void Close()
    {
        base.Close();
        ResetCameraPosition();
    }

    public override bool HasBlurredBackground { get { return false; } }
}
