/*
 * Shows the construction time left above a tracked building and switches to a ready state when
 * that time runs out. Update re-reads the remaining time every frame and tries to auto-finish once
 * it is up. OnReadyClicked starts a finish command if the building allows it, and Create loads the
 * prefab and starts tracking.
 */
using UnityEngine;

using System;
using com.torvinex.wolf.config;

public class UnderconstructionOverlay : WorldCanvasOverlayUI
{
	public UILabel TimeLabel;
    [SerializeField] GameObject inProgress = null;
    [SerializeField] GameObject ready = null;

	protected override void Start()
	{
		base.Start();

        // Starts in the in-progress branch until the first Update decides which branch to show.
        GameObjectUtils.SetActiveIfExists(inProgress, true);
        GameObjectUtils.SetActiveIfExists(ready, false);
	}
	
	protected void Update()
	{
		if (TrackingEntity != null)
		{
            var building = TrackingEntity.Building;
            var remTime = building.GetTimeRemainingToFinish();
            // Any positive remainder keeps the countdown; zero or negative switches to ready.
            if (remTime.TotalSeconds > 0.0f) // Display time if greater than zero.
            {
                GameObjectUtils.SetActiveIfExists(inProgress, true);
                GameObjectUtils.SetActiveIfExists(ready, false);
                if (TimeLabel)
                {
                    TimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(remTime, string.Empty);
                }
            }
            else // Work may be finished.
            {
                // Called every frame while the time is up, so auto-finishing keeps being retried.
                building.TryAutoFinishWork();
                GameObjectUtils.SetActiveIfExists(inProgress, false);
                GameObjectUtils.SetActiveIfExists(ready, true);
                if (building.TemplateAsBuilding != null)
                {
                    // The highlight key joins a prefix with the building name, so a building named
                    // Mill gives finish:Mill.
                    HighlightsManager.SetHighlightKeyForObject(ready, "finish:" + building.TemplateAsBuilding.GetName());
                }
            }
		}
		else
        {
            GameObjectUtils.SetActiveIfExists(inProgress, false);
            GameObjectUtils.SetActiveIfExists(ready, false);
        }
	}
    public void OnReadyClicked()
    {
        if (TrackingEntity != null)
        {
            // Finishing goes through a command sequence, and only after CanFinishWork agrees.
            if (TrackingEntity.Building.CanFinishWork())
            {
				var command = new comms.FinishBuildingWorkCommand(TrackingEntity.Building);
				command.StartSequence();
            }
        }
    }

	public static UnderconstructionOverlay Create (TileEntity entity)
	{

		UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.underconstructionOverlayUI);
		if (prefab)
		{	
			var overlay = WorldView.Current.AddOverlayUiPrefab<UnderconstructionOverlay>(prefab);
            if (overlay != null)
            {
                overlay.Track(entity);
            }
            else
            {
                Logger.Error(LogDomain.WorldRender, "Not UnderconstructionOverlayUI.");
            }
			return overlay;
		}
		return null;
	}
}
