using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The view of a building: its model's sub view, which plays its animations and holds its effect
/// nodes. In the village on screen it also keeps the overlays over the building: the work under
/// way (from its start to its end), whether it can be upgraded, an outpost's guard, a lab's
/// progress, and each harvest's amount floating up.
/// </summary>
public class BuildingViewComponent : ViewComponent
{
	private const string FloatingResourcePrefabId = "UI/ResourceFloatingOverlay";

	public BuildingSubViewComponent ActiveSubView { get; private set; }

	private readonly List<MonoBehaviour> overlays = new List<MonoBehaviour>();
	private UnderconstructionOverlay workOverlay;
	private EntityBuilding building;
	private ResourceHarvestEntity harvest;

	/// <summary>
	/// Shakes the camera looking at the buildings, as a heavy hit does: each step of the scale
	/// shakes twice as far.
	/// </summary>
	public static void DoShake(ScreenShakeScale scale)
	{
		if (WorldView.Current != null && WorldView.Current.Camera != null)
		{
			WorldView.Current.Camera.Shake(0.3f, 0.1f * (1 << (int)scale));
		}
	}

	public override void OnInit()
	{
		ActiveSubView = GetComponentInChildren<BuildingSubViewComponent>(true);
		if (ActiveSubView != null)
		{
			ActiveSubView.Entity = Entity;
		}
		transform.position = Entity.ViewPosition;
		building = Entity.Building;
		if (building != null && Entity.World.Editor != null && WorldView.Current != null && WorldView.Current.World == Entity.World)
		{
			CreateOverlays();
		}
	}

	private void CreateOverlays()
	{
		Entity.Owner.OwnedBuildingStartUpgrade += HandleWorkStarted;
		building.WorkFinished += HandleWorkFinished;
		if (building.WorkInProgress)
		{
			HandleWorkStarted(building);
		}
		harvest = Entity.FindComponent<ResourceHarvestEntity>();
		if (harvest != null)
		{
			harvest.Harvested += HandleHarvested;
		}
		Keep(UpgradeBuildingOverlay.Create(Entity));
		if (Entity.FindComponent<TroopAssignableBuilding>() != null)
		{
			Keep(TroopOutpostOverlay.Create(Entity));
		}
		switch (EntityConfigUtils.GetBuildingType(Entity.TemplateAsBuilding))
		{
		case BuildingType.workshop:
			Keep(ProgressOverlay.Create(Entity, new ResearchLabProgress()));
			break;
		case BuildingType.COMBINER_LAB:
			Keep(ProgressOverlay.Create(Entity, new CombinerLabProgress()));
			break;
		}
	}

	private void Keep(MonoBehaviour overlay)
	{
		if (overlay != null)
		{
			overlays.Add(overlay);
		}
	}

	private void HandleWorkStarted(EntityBuilding started)
	{
		if (started == building && !workOverlay)
		{
			workOverlay = UnderconstructionOverlay.Create(Entity);
			Keep(workOverlay);
		}
	}

	private void HandleHarvested(ResourceType type, int amount)
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(FloatingResourcePrefabId);
		ResourceFloatingOverlay floating = prefab && WorldView.Current ? WorldView.Current.AddOverlayUiPrefab<ResourceFloatingOverlay>(prefab) : null;
		if (floating)
		{
			floating.AnimateFor(Entity, type, amount);
		}
	}

	private void HandleWorkFinished(BuildingTemplate target)
	{
		if (workOverlay)
		{
			Destroy(workOverlay.gameObject);
		}
		workOverlay = null;
	}

	public override void OnRelease()
	{
		if (building != null)
		{
			Entity.Owner.OwnedBuildingStartUpgrade -= HandleWorkStarted;
			building.WorkFinished -= HandleWorkFinished;
			building = null;
		}
		if (harvest != null)
		{
			harvest.Harvested -= HandleHarvested;
			harvest = null;
		}
		foreach (MonoBehaviour overlay in overlays)
		{
			if (overlay)
			{
				Destroy(overlay.gameObject);
			}
		}
		overlays.Clear();
		workOverlay = null;
	}

	public override void OnUpdate()
	{
		if (ActiveSubView != null)
		{
			ActiveSubView.OnUpdate();
		}
	}
}
