using UnityEngine;

using System;
using System.Collections.Generic;
using System.ComponentModel;

using com.torvinex.wolf.config;

/// <summary>
/// UI for showing ongoing Progress in the world.
/// </summary>
/// <item>This class doesn't know what that Progress entails,
/// except that it might take Resources and have an end time.</item>
/// <item>This class provides some configurable UI to show.</item>
/// <item>The UI has two major states: Ready and InProgress (but theoretically
/// it has more (eg. new unit ready)
/// This class delegates visual update to either Ready or InProgress branch of UI.
/// </item>
/// </summary>
public class ProgressOverlay : WorldCanvasOverlayUI
{
    [SerializeField] Countdown countdown = null;
    [SerializeField] GameObject inProgress = null;
    [SerializeField] GameObject ready = null;
    [SerializeField] GameObject inactive = null;
    [SerializeField] GameObject overlayHolder= null;
    [SerializeField] UILabel inactiveTextLabel = null;
    EntityBuilding building;
    IProgressOverlay progress;

    protected override void Start()
    {
        base.Start();

        // Resources hook.
        if (Session.Exists && Session.Instance.Profile != null)
        {
            var resHookable = Session.Instance.Profile.Resources;
            resHookable.Changed += HandleResourceChange;

            if (TrackingEntity != null)
            {
                building = TrackingEntity.Building;
                building.WorkFinished += HandleBuildingWorkFinished;
            }
        }

        Setup();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (progress != null)
        {
            progress.OnNeedRefresh -= Setup;
            progress.RemoveHooks();
        }

        // Resources hook.
        if (Session.Exists && Session.Instance.Profile != null)
        {
            var resHookable = Session.Instance.Profile.Resources;
            resHookable.Changed -= HandleResourceChange;

            if (building != null)
            {
                building.WorkFinished -= HandleBuildingWorkFinished;
            }
        }
    }

    /// <summary>
    /// Binds the progress source before Start runs Setup, so the first Setup already sees it.
    /// Called once per overlay; a second call would add Setup to the refresh event again without
    /// removing the first.
    /// </summary>
    public void SetProgress(IProgressOverlay progress)
    {
        this.progress = progress;

        if (progress != null)
        {
            progress.OnNeedRefresh += Setup;
            progress.SetupHooks();
        }
    }

    /// <summary>
    /// Coordinate the UI (Ready, InProgress, etc) based on a given Building
    /// and the UI's Progress.
    /// </summary>
    void Setup()
    {
        if (progress != null)
        {
            // ResolveState is called before reading State so every refresh recomputes the state
            // instead of reusing a cached one.
            progress.ResolveState();

            var state = progress.State;
            switch (state)
            {
                case ProgressState.Ready:
                    // Entire Progress is completed.
                    GameObjectUtils.SetActiveIfExists(inProgress, false);
                    GameObjectUtils.SetActiveIfExists(ready, true);
                    GameObjectUtils.SetActiveIfExists(inactive, false);
                    break;
                case ProgressState.Inactive:
                    // No Progress in the Queue. This is "Available" from the recipe point of view.
                    GameObjectUtils.SetActiveIfExists(inProgress, false);
                    GameObjectUtils.SetActiveIfExists(ready, false);
                    GameObjectUtils.SetActiveIfExists(inactive, true);
                    if (inactiveTextLabel)
                    {
                        inactiveTextLabel.text = Lang.Tran(progress.GetDisplayText());
                    }
                    break;
                case ProgressState.InProgress:
                    // Some progress has started.
                    GameObjectUtils.SetActiveIfExists(inProgress, true);
                    GameObjectUtils.SetActiveIfExists(ready, false);
                    GameObjectUtils.SetActiveIfExists(inactive, false);
                    if (countdown != null)
                    {
                        // Detach first so repeated Setup calls never stack several handlers on the
                        // same countdown.
                        countdown.OnFinished -= Setup;
						var finishTime = progress.ProgressWillFinishAt; 
                        // DateTime.MinValue means no finish time is known, so a static label is
                        // shown instead of a running timer.
                        if (finishTime > DateTime.MinValue)
						{
							countdown.SetFormatTran(progress.GetDisplayText());
							countdown.SetTargetTime(finishTime);
							countdown.enabled = true;
							// When the countdown ends, Setup runs again to pick up the next state,
							// for example Ready.
							countdown.OnFinished += Setup;
						}
						else
						{
							// Fallback display.
							countdown.OverrideLabel(Lang.Tran(progress.GetDisplayText()));
							countdown.enabled = false;
						}
                    }
                    break;
                case ProgressState.DoNotShow:
                    GameObjectUtils.SetActiveIfExists(inProgress, false);
                    GameObjectUtils.SetActiveIfExists(ready, false);
                    GameObjectUtils.SetActiveIfExists(inactive, false);
                    break;
            }
        }
        else
        {
            // No Progress assigned, so never show.
            GameObjectUtils.SetActiveIfExists(overlayHolder, false);           
        }
    }

#region Events

    void HandleBuildingWorkFinished(BuildingTemplate obj)
    {
        Setup();
    }

    /// <summary>
    /// Any resource change may make a recipe affordable, so the whole state is re-resolved; the
    /// arguments are unused.
    /// </summary>
    void HandleResourceChange(ResourceType type, int total, int delta)
    {
        Setup();
    }

#endregion

#region Button handling

    protected void Update()
    {
        // Runs every frame, so visibility follows the building's upgrade flag without needing an
        // event for it.
        GameObjectUtils.SetActiveIfExists(overlayHolder, ShouldOverlay());
    }

    bool ShouldOverlay()
    {
        // An overlay without a tracked building never shows, even if progress reports a visible
        // state.
        var buildingWorkCompleted = building != null && !building.BeingUpgraded;
        var progressValid = progress != null && progress.State != ProgressState.DoNotShow;
        return buildingWorkCompleted && progressValid;
    }

    public void OnReadyClicked()
    {
        // Delegate.
        if (progress != null)
        {
            progress.OnReadyClicked();
        }
    }

    public void OnAvailableClicked()
    {
		if(TrackingEntity != null)
		{
			var world = WorldView.Current.World;
			if(world != null)
			{
				var e = world.Editor;
				if(e != null)
				{
					e.Select(TrackingEntity);
				}
			}
		}
    }

    public static ProgressOverlay Create(TileEntity entity, IProgressOverlay progress)
    {
        // Always loads the blacksmith prefab; which progress gets shown comes only from the passed
        // IProgressOverlay.
        UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.blacksmithOverlay);
		if (prefab && WorldView.Current)
		{
			var overlay = WorldView.Current.AddOverlayUiPrefab<ProgressOverlay>(prefab);
            if (overlay != null)
            {
                // SetProgress comes before Track so the hooks exist before the tracked entity is
                // bound and Start runs.
                overlay.SetProgress(progress);
                overlay.Track(entity);
            }
            else
            {
                Logger.Error(LogDomain.WorldRender, "Not ProgressOverlay.");
            }
			return overlay;
		}

		return null;
	}
}
#endregion
