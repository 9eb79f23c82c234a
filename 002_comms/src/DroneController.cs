/*
 * Each tick takes the first building that has work in progress and is not removed. Every idle
 * drone more than 1.5 units from that building's centre is sent there, keeping its own height.
 * With no such building, nothing is sent.
 */
using UnityEngine;

/// <summary>
/// Sends the village's drones to the buildings being worked on.
/// </summary>
public class DroneController : TileWorldComponent
{
	public override void Tick(float deltaTime)
	{
		EntityBuilding work = null;
		foreach (EntityBuilding building in World.Entities.IterateBuildings())
		{
			if (building.WorkInProgress && !building.Entity.IsRemoved)
			{
				work = building;
				break;
			}
		}
		if (work == null)
		{
			return;
		}
		foreach (TileEntity entity in World.Entities.Entities)
		{
			DroneNav drone = entity.Navigation as DroneNav;
			if (drone != null && !drone.Travelling && !drone.Position.IsInRange(work.Entity.CenterPosition, 1.5f))
			{
				drone.SetTravelTarget(new Vector3(work.Entity.CenterPosition.x, work.Entity.CenterPosition.y, entity.CenterPosition.z));
			}
		}
	}
}
