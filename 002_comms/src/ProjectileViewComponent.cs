/*
 * Drives the visible side of a projectile entity. On init it places the transform at the spawn
 * point, which is the shooter's VFX node when one is found. It then builds a rocket, straight or
 * parabolic path and plays the spawn effect. Entity events keep the spawn and target positions
 * current, and Update ticks the path. When the projectile is removed, the hit effect plays at the
 * last target. OnInit must set the target and spawn before building the path, because the path
 * choice reads focusHeight and both endpoints.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class ProjectileViewComponent : ViewComponent
{
	private EntityProjectile projectile;

	private Vector3 spawnPosition;

	private Vector3 targetPosition;

	private float totalDist;

	private bool tracking;

	/// <summary>
	/// Peak height for the parabolic path. It is copied from the template and scaled down for short
	/// shots in UpdateSpawnPosition; zero selects a straight path.
	/// </summary>
	private float focusHeight;

	private ProjectilePath projectilePath;

	private Transform cachedTransform;

	private void Awake()
	{
		cachedTransform = base.transform;
	}

	public override void OnInit()
	{
		base.OnInit();
		projectile = Entity.FindComponent<EntityProjectile>();
		// Casting this to bool uses Unity's destroyed-object check, so a component whose object is
		// already destroyed skips all setup.
		if (projectile != null && (bool)this)
		{
			tracking = projectile.projTemplate.projectileType == ProjectileType.TRACKING;
			Vector3 spawnAt = projectile.SpawnPosition;
			Quaternion rot = Quaternion.LookRotation(TileViewUtils.ModelToView(Entity.Position.Facing), Vector3.up);
			// Can replace the default spawn (entity position, facing rotation) with a node on the
			// shooter's view. A true result also subscribes to later spawn-position updates.
			bool effectAppliedFromSkin = CalculateCustomSpawn(ref spawnAt, ref rot);
			cachedTransform.position = TileViewUtils.ModelToView(spawnAt);
			cachedTransform.rotation = rot;
			// The target is set before the spawn so that UpdateSpawnPosition measures distance to
			// it when scaling focusHeight. No path exists yet, so nothing is forwarded to a path
			// here.
			UpdateTravelTarget(projectile.targetPosition);
			UpdateSpawnPosition(spawnAt);
			TrySpawnEffect(spawnAt, rot, GetSpawnVFXUnityAsset());
			if (effectAppliedFromSkin)
			{
				projectile.OnUpdateSpawnPosition += UpdateSpawnPosition;
			}
			projectile.OnUpdateTravelTarget += UpdateTravelTarget;
			projectilePath = CreateProjectilePath(projectile.projTemplate);
			if (projectilePath != null)
			{
				projectilePath.Init(this, spawnPosition, targetPosition, projectile.projTemplate.flightPath);
			}
			projectile.OnProjectileRemoved += OnProjectileRemoved;
		}
	}

	/// <summary>
	/// Rocket flight paths come first. Otherwise the path is straight when there is no focus height
	/// or either end is at or above it: focusHeight 3 with spawn z 4 goes straight. Only a focus
	/// height above both ends yields a parabola.
	/// </summary>
	private ProjectilePath CreateProjectilePath(ProjectileTemplate projTemplate)
	{
		if (projTemplate != null)
		{
			if (projTemplate.flightPath != null && projTemplate.flightPath is FlightPathRocket)
			{
				return new ProjectilePathRocket();
			}
			if (focusHeight == 0f || spawnPosition.z >= focusHeight || targetPosition.z >= focusHeight)
			{
				return new ProjectilePathStraight();
			}
			ProjectilePathParabolic projectilePathParabolic = new ProjectilePathParabolic();
			projectilePathParabolic.SetFocusHeight(focusHeight);
			return projectilePathParabolic;
		}
		return null;
	}

	public override void OnRelease()
	{
		base.OnRelease();
		if (projectile != null)
		{
			projectile.OnUpdateTravelTarget -= UpdateTravelTarget;
			projectile.OnUpdateSpawnPosition -= UpdateSpawnPosition;
			projectile.OnProjectileRemoved -= OnProjectileRemoved;
		}
	}

	private void Update()
	{
		// The path ticks only while the entity is live and still has a target, using the model's
		// initial and remaining time to target.
		if (Entity != null && !Entity.IsRemoved && projectilePath != null && projectile != null && projectile.TargetEntity != null)
		{
			projectilePath.Tick(projectile.initialTimeToTarget, projectile.timeToTarget, Entity);
		}
	}

	/// <summary>
	/// Repeats of the current spawn are ignored. Otherwise focusHeight is reset from the template
	/// and shrunk linearly for shots shorter than focusHeightDistance: focusHeight 4,
	/// focusHeightDistance 10 and distance 5 give 2.
	/// </summary>
	private void UpdateSpawnPosition(Vector3 pos)
	{
		Vector3 newSpawnPosition = new Vector3(pos.x, pos.y, pos.z);
		if (!(spawnPosition == newSpawnPosition))
		{
			spawnPosition = newSpawnPosition;
			focusHeight = projectile.projTemplate.focusHeight;
			float distance = -1f;
			float focusHeightDistance = projectile.projTemplate.focusHeightDistance;
			float targetOffsetDegrees = projectile.projTemplate.targetOffsetDegrees;
			if (targetOffsetDegrees > 0f)
			{
				distance = Vector3.Distance(spawnPosition, targetPosition);
			}
			if (focusHeight > 0f)
			{
				if (distance < 0f)
				{
					distance = Vector3.Distance(spawnPosition, targetPosition);
				}
				if (distance < focusHeightDistance && focusHeightDistance > 0f)
				{
					focusHeight *= distance / focusHeightDistance;
				}
			}
		}
	}

	/// <summary>
	/// Nothing happens without a target entity. Non-tracking shots aim at height 0, and tracking
	/// shots aim at the given z plus the target template's projectile height.
	/// </summary>
	private void UpdateTravelTarget(Vector3 pos)
	{
		if (!(projectile == null) && !(projectile.TargetEntity == null))
		{
			Vector3 target = new Vector3(pos.x, pos.y, pos.z);
			if (!tracking)
			{
				target.z = 0f;
			}
			else
			{
				target.z += EntityTemplateCommonUtils.GetProjectileTargetHeight(projectile.TargetEntity.Template);
			}
			targetPosition = target;
			if (projectilePath != null)
			{
				projectilePath.UpdateTargetPosition(target);
			}
		}
	}

	/// <summary>
	/// A null asset or null model spawns nothing. The model faces along rotation, is then tilted 90
	/// degrees about world left, and gets a VFXAutoReleaser if it lacks one.
	/// </summary>
	private void TrySpawnEffect(Vector3 position, Quaternion rotation, UnityAsset asset)
	{
		if (asset != null)
		{
			Model modelForAsset = EntityModelFactory.Instance.GetModelForAsset(asset, TileViewUtils.ModelToView(position), true);
			if (modelForAsset != null)
			{
				modelForAsset.transform.rotation = rotation;
				modelForAsset.transform.Rotate(Vector3.left, 90f, Space.World);
				VFXAutoReleaser autoReleaser = modelForAsset.gameObject.GetComponent<VFXAutoReleaser>();
				if (!autoReleaser)
				{
					modelForAsset.gameObject.AddComponent<VFXAutoReleaser>();
				}
			}
		}
	}

	/// <summary>
	/// The shooter is the projectile entity's parent. Its troop sub-view nodes are tried first,
	/// then its building sub-view nodes. The node type defaults to SHOOT unless the projectile sets
	/// one, and ShotCount picks among the nodes. On a match, spawnAt and rotation come from the
	/// node and the result is true; otherwise both are left untouched.
	/// </summary>
	private bool CalculateCustomSpawn(ref Vector3 spawnAt, ref Quaternion initialRotation)
	{
		EntityView entityView = WorldView.Current.FindView(projectile.Entity.ParentEntity);
		if (entityView != null)
		{
			VFXNodeHolder nodeHolder = null;
			TroopViewComponent troopViewComponent = entityView.FindViewComponent<TroopViewComponent>();
			if (troopViewComponent != null && troopViewComponent.activeSubView.VFXNodeHolder != null)
			{
				nodeHolder = troopViewComponent.activeSubView.VFXNodeHolder;
			}
			else
			{
				BuildingViewComponent buildingViewComponent = entityView.FindViewComponent<BuildingViewComponent>();
				if (buildingViewComponent != null && buildingViewComponent.ActiveSubView != null && buildingViewComponent.ActiveSubView.VFXNodeHolder != null)
				{
					nodeHolder = buildingViewComponent.ActiveSubView.VFXNodeHolder;
				}
			}
			ICollection<GameObject> fxNodes = null;
			if (nodeHolder != null)
			{
				fxNodes = nodeHolder.FxNodes;
			}
			VFXNodeType nodeType = VFXNodeType.SHOOT;
			if (projectile != null && projectile.VfxNode != 0)
			{
				nodeType = projectile.VfxNode;
			}
			GameObject nodeOfType = VFXUtils.GetNodeOfType(fxNodes, nodeType, projectile.ShotCount);
			if (nodeOfType != null)
			{
				Transform nodeTransform = nodeOfType.transform;
				spawnAt = TileViewUtils.ViewToModel(nodeTransform.position);
				initialRotation = nodeTransform.rotation;
				return true;
			}
		}
		return false;
	}

	protected void OnProjectileRemoved(bool dodged, bool missed)
	{
		Quaternion rotation = Quaternion.LookRotation(TileViewUtils.ModelToView(targetPosition - spawnPosition), Vector3.up);
		TrySpawnEffect(targetPosition, rotation, GetHitVFXUnityAsset());
	}

	/// <summary>
	/// A faction-specific prefab that resolves for the owner's faction overrides the template's
	/// base effect. GetHitVFXUnityAsset follows the same rule for hits.
	/// </summary>
	protected UnityAsset GetSpawnVFXUnityAsset()
	{
		if (projectile == null)
		{
			return null;
		}
		UnityAsset spawnVfx = projectile.projTemplate.spawnVfx;
		UnityAsset factionVfx = FactionUtils.Resolve(projectile.projTemplate.spawnVFXFactionPrefab, Entity.Owner.Faction);
		if (factionVfx != null)
		{
			spawnVfx = factionVfx;
		}
		return spawnVfx;
	}

	protected UnityAsset GetHitVFXUnityAsset()
	{
		if (projectile == null)
		{
			return null;
		}
		UnityAsset hitVfx = projectile.projTemplate.hitVfx;
		UnityAsset factionVfx = FactionUtils.Resolve(projectile.projTemplate.hitVFXFactionPrefab, Entity.Owner.Faction);
		if (factionVfx != null)
		{
			hitVfx = factionVfx;
		}
		return hitVfx;
	}
}
