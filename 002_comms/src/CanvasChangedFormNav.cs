/*
 * Moves an entity through a vehicle-form journey. StartJourney or StartDispatchJourney turns on
 * the flying override and picks a sub-navigation: an unpathed one for aimless targets, otherwise a
 * canvas one. Tick hands each frame to ApplyNavigation, which drives that sub-navigation and
 * latches isFinished, and RerouteJourney can change the destination mid-journey. The view position
 * and orientation methods read the same sub-navigation, so a start method must run before Tick or
 * any view query.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasChangedFormNav : EntityNavigation
{
	/// <summary>
	/// Latches true once the journey ends, and nothing in this class clears it, so ApplyNavigation
	/// stops driving for good.
	/// </summary>
	private bool isFinished;

	private VehicleSubNavigation subNavigation;

	private bool targetable;

	private CanvasVehicleFormTemplate template;

	private float countdownTimer;

	private bool isFlying;

	private Vector3 prevUp = Vector3.up;

	public bool IsComplete()
	{
		return isFinished;
	}

	public void StartJourney(QueuedJourney target, CanvasVehicleFormTemplate entranceTemplate)
	{
		template = entranceTemplate;
		isFlying = template.ignoresBuildings;
		base.Entity.Position.SetFlyingOverride(true);
		base.Travelling = true;
		// Aimless journeys get an unpathed sub-navigation, with a random value between 20 and 50
		// handed to SetTemplate. Any other journey gets a canvas sub-navigation.
		if (target.IsAimless)
		{
			VehicleSubNavigationUnpathed vehicleSubNavigationUnpathed = new VehicleSubNavigationUnpathed();
			vehicleSubNavigationUnpathed.Init(base.Entity);
			vehicleSubNavigationUnpathed.SetTemplate(entranceTemplate, World.UnSyncedRandom.Range(20f, 50f));
			vehicleSubNavigationUnpathed.SetTargetPosition(target.Destination);
			subNavigation = vehicleSubNavigationUnpathed;
		}
		else
		{
			VehicleSubNavigationCanvas vehicleSubNavigationCanvas = new VehicleSubNavigationCanvas();
			vehicleSubNavigationCanvas.Init(base.Entity);
			vehicleSubNavigationCanvas.SetTemplate(entranceTemplate);
			vehicleSubNavigationCanvas.SetTargetPosition(target.Destination);
			subNavigation = vehicleSubNavigationCanvas;
			vehicleSubNavigationCanvas.Drive(0f);
		}
	}

	public void RerouteJourney(QueuedJourney target)
	{
		// Aimless reroutes and calls made before any journey has started are ignored. A canvas
		// sub-navigation just takes the new destination, while an unpathed one is replaced by a
		// canvas one built from the stored template.
		if (!target.IsAimless && subNavigation != null)
		{
			if (subNavigation is VehicleSubNavigationCanvas)
			{
				subNavigation.SetTargetPosition(target.Destination);
				return;
			}
			VehicleSubNavigationCanvas vehicleSubNavigationCanvas = new VehicleSubNavigationCanvas();
			vehicleSubNavigationCanvas.Init(base.Entity);
			vehicleSubNavigationCanvas.SetTemplate(template);
			vehicleSubNavigationCanvas.SetTargetPosition(target.Destination);
			subNavigation = vehicleSubNavigationCanvas;
		}
	}

	public void EndJourney()
	{
		base.Travelling = false;
		base.Entity.Position.SetFlyingOverride(false);
		// Drops the entity to its flight height by writing that value into z and keeping x and y.
		base.Entity.Position.SetCenterPosition(new Vector3(base.Entity.CenterPosition.x, base.Entity.CenterPosition.y, base.Entity.Position.FlightHeight));
	}

	public override bool ShoudlHideOverlay()
	{
		return base.Travelling;
	}

	public override void Tick(float deltaTime)
	{
		ApplyNavigation(deltaTime);
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		if (!isFinished)
		{
			// The tile is sampled before and after driving so that a move into a different tile
			// can be detected.
			TileContainer tileContainer = base.Entity.World.Tiles.Get(base.Entity.CenterPosition.x, base.Entity.CenterPosition.y);
			subNavigation.Drive(deltaTime);
			if (subNavigation.HasReachedEndOfPath())
			{
				isFinished = true;
			}
			if (template == null || !template.ignoresBuildings)
			{
				TileContainer newTileContainer = base.Entity.World.Tiles.Get(base.Entity.CenterPosition.x, base.Entity.CenterPosition.y);
				// Entering a new tile that holds a wall segment ends the journey unless the
				// template ignores buildings. Moving within one tile never triggers this.
				if (tileContainer != newTileContainer && newTileContainer != null && newTileContainer.GetWallSegment() != null)
				{
					isFinished = true;
				}
			}
		}
	}

	public override bool ReachedTargetPosition()
	{
		Vector3 targetAtHeight = targetPosition;
		Vector3 centerPosition = base.Position.CenterPosition;
		targetAtHeight.z = centerPosition.z;
		// Counts as reached when within 0.75 units horizontally, or when at lower x and higher y
		// than the target. For example, a target at (5,5) and an entity at (0,20) counts as
		// reached.
		if (!(base.Position.IsInRange(targetAtHeight, 0.75f) || (base.Position.CenterPosition.x < targetAtHeight.x && base.Position.CenterPosition.y > targetAtHeight.y)))
		{
			return false;
		}
		return true;
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		Vector3 result = subNavigation.GetProjectedViewPosition(deltaTime);
		result.y = base.Entity.CenterPosition.z;
		return result;
	}

	public void StartDispatchJourney(CanvasVehicleFormTemplate entrance, List<Vector3> dispatchPath)
	{
		template = entrance;
		base.Entity.Position.SetFlyingOverride(true);
		base.Travelling = true;
		VehicleSubNavigationCanvas vehicleSubNavigationCanvas = new VehicleSubNavigationCanvas();
		vehicleSubNavigationCanvas.Init(base.Entity);
		vehicleSubNavigationCanvas.SetTemplate(entrance);
		for (int i = 0; i < dispatchPath.Count; i++)
		{
			vehicleSubNavigationCanvas.AppendTargetPosition(dispatchPath[i]);
		}
		subNavigation = vehicleSubNavigationCanvas;
	}

	public void QueuedEndJourney()
	{
		// Unlike EndJourney, this only clears Travelling and leaves the flying override and the
		// height as they are.
		base.Travelling = false;
	}

	protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
	{
		// Banking: the signed turn between last and current facing tilts the up forward by a tenth
		// of that angle, and prevUp eases towards it at 1 radian per second to avoid snapping.
		if (isFlying && base.Entity.Position.LastFacing != Vector3.zero)
		{
			Vector3 forward = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.forward;
			Vector3 right = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.right;
			Vector2 lhs = new Vector2(base.Entity.Position.LastFacing.x, base.Entity.Position.LastFacing.y);
			Vector2 rhs = new Vector2(base.Entity.Position.Facing.x, base.Entity.Position.Facing.y);
			// Vector3.Angle is unsigned, so the z sign of the cross product of the two flat
			// facings supplies the turn direction, and a negative z flips the angle.
			float turnAngle = Vector3.Angle(rhs, lhs);
			Vector3 turnAxis = Vector3.Cross(rhs, lhs);
			if (turnAxis.z < 0f)
			{
				turnAngle = 0f - turnAngle;
			}
			// The angle is in degrees but RotateTowards takes radians, so a 5° turn allows 0.5 rad
			// of tilt toward right. A negative value tilts toward the opposite side.
			Vector3 bankedUp = Vector3.RotateTowards(Vector3.up, right, turnAngle * 0.1f, 0f);
			prevUp = Vector3.RotateTowards(prevUp, bankedUp, Time.deltaTime * 1f, 0f);
			return Quaternion.LookRotation(forward, prevUp);
		}
		return base.GetProjectedViewOrientationInternal(deltaTime);
	}
}
