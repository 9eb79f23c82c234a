using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Shows a troop's way from where the shuttle sets it down to the deploy point, one marker a tile.
/// </summary>
public class TroopEntranceVisualiser : TroopVisualiser
{
	protected override List<Vector3> GetSpawnPath()
	{
		List<Vector3> path = new List<Vector3>();
		TileWorld world = TileWorld.Primary;
		if (world == null)
		{
			return path;
		}
		LandingPadTemplate landingPad;
		Vector3 landing = TileWorldUtils.CalculateLandingPositionForShuttle(deployPosition.x, deployPosition.y, world, out landingPad);
		Vector3 toDeploy = deployPosition - landing;
		int steps = Mathf.FloorToInt(toDeploy.magnitude);
		for (int i = 0; i <= steps; i++)
		{
			path.Add(landing + toDeploy.normalized * i);
		}
		return path;
	}
}
