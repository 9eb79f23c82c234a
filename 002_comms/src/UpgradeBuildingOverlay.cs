/*
 * Shows an upgrade marker on a tracked building when the requirements for its next level are met,
 * re-checking on a timer rather than every frame. Start refreshes once and seeds the timer, and
 * Update refreshes every tickRate seconds.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class UpgradeBuildingOverlay : CanvasBuildingOverlayUI 
{    
    public GameObject Display;
    float tickTime;
    /// <summary>
    /// Looked up once and cached; if no next level is found, the lookup repeats on later checks.
    /// </summary>
    BuildingTemplate nextLevel;

    static float tickRate = 5.0f;

	protected override void Start ()
	{
		base.Start();

		if (TrackingEntity != null)
        {
            Refresh();
        }

        // A random start phase spreads the checks of many overlays across the 5-second period.
        tickTime = Random.Range(0.0f, tickRate);
	}
    
    void Update()
    {
        tickTime += Time.deltaTime;
        if (tickTime >= tickRate)
        {
            // Subtracting keeps the leftover time: 5.2 seconds triggers a refresh and leaves 0.2.
            tickTime -= tickRate;
            Refresh();
        }
    }
    
    void Refresh()
    {
        if (Display != null)
        {
            bool isActive = CanEntityBeUpgradedCurrently();
            Display.SetActive(isActive);
        }
    }
    
    bool CanEntityBeUpgradedCurrently()
	{		
        // Returns false with no building, while work is in progress, or when there is no next
        // level or display.
        if (TrackingEntity != null && TrackingEntity.Building != null 
            && !TrackingEntity.Building.WorkInProgress)
        {
            if (nextLevel == null) { nextLevel = TrackingEntity.Building.FindNextLevel(); }
            if (nextLevel != null && Display != null)
            {
                RequirementContext context = new RequirementContext(Session.Instance.Profile, nextLevel);
                BasePredicate p = Requirements.GetBuildingPredicate (nextLevel, context.Profile, true);
                return p.Evaluate(context);
            }
        }

        return false;
    }

	public static UpgradeBuildingOverlay Create (TileEntity entity)
	{

		UnityEngine.Object prefab = ResourceLoader.Instance.Load (Config.UIConfig.upgradeOverlayUI);
		if (prefab)
		{	
			var upgradeBuilding = WorldView.Current.AddOverlayUiPrefab<UpgradeBuildingOverlay>(prefab);
			if (upgradeBuilding != null)
			{
				upgradeBuilding.Track(entity);
			}
            else
            {
                Logger.Error(LogDomain.WorldRender, "Not UpgradeBuildingOverlay.");
            }
			return upgradeBuilding;
		}
		return null;
	}
}
