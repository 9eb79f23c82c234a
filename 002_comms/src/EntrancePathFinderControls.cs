/*
 * Prices the path a unit walks during its entrance. Like the car controls, it makes unwalkable
 * tiles impassable and caps the crowding cost at 1. It also adds the tile's distance to the
 * nearest map edge times a configured bias. Step costs take the highest wall or building cost
 * among the target tile and, on a diagonal, both side tiles. In canvas mode, obstacles that are
 * not walkable on the canvas cost as much as a building. AcceptEnRouteTile returns false.
 */
using System.Collections.Generic;
using UnityEngine;
public class EntrancePathFinderControls : PathFinderControls
{
	private readonly TileEntity self;

	private readonly float edgeBias;

	private readonly bool isCanvas;

	private readonly float buildingCrossCost = 100f;

	private readonly float wallCrossCost = 10000f;

	public EntrancePathFinderControls(TileEntity entity, bool onCanvas = false)
	{
		this.self = entity;
		base.GoalRange = 0f;
		this.edgeBias = GameFeatures.Instance.Entrance_EdgeBias;
		this.isCanvas = onCanvas;
	}

	public override float GetTileCost(TileContainer tile)
	{
		if (!this.self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}
		float cost = 0f;
		if (tile.GetBuildingIfBlocking() == null && tile.GetWallSegment() == null)
		{
			List<TileEntity> entitiesByBlock = tile.EntitiesByBlock;
			for (int i = entitiesByBlock.Count - 1; i >= 0; i--)
			{
				TileEntity tileEntity = entitiesByBlock[i];
				if (tileEntity.Position.PhysicalRadius > 0f && tileEntity != this.self && tileEntity.Status.Busy)
				{
					cost += tileEntity.Position.PhysicalRadius * 0.5f;
				}
			}
			if (cost > 1f)
			{
				cost = 1f;
			}
		}
		// The edge distance takes the nearer of the left and right edges and the nearer of the top
		// and bottom edges, then the smaller of the two. On a 40 by 30 map, tile (5, 20) gives
		// min(5, 30 - 20) = 5.
		float edgeDistance = float.MaxValue;
		if ((float)tile.X < (float)this.self.World.Setup.Width * 0.5f)
		{
			edgeDistance = Mathf.Min(edgeDistance, (float)tile.X);
		}
		else
		{
			edgeDistance = Mathf.Min(edgeDistance, (float)(this.self.World.Setup.Width - tile.X));
		}
		if ((float)tile.Y < (float)this.self.World.Setup.Height * 0.5f)
		{
			edgeDistance = Mathf.Min(edgeDistance, (float)tile.Y);
		}
		else
		{
			edgeDistance = Mathf.Min(edgeDistance, (float)(this.self.World.Setup.Height - tile.Y));
		}
		// Distances under 1000 add the bias linearly: a distance of 5 with a bias of 0.2 adds 1.
		if (edgeDistance < 1000f)
		{
			cost += edgeDistance * this.edgeBias;
		}
		return cost;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		float cost = this.GetBuildingCost(to);
		if (from.X != to.X && from.Y != to.Y)
		{
			TileContainer sideTile = this.self.Tiles.Get(from.X, to.Y);
			cost = Mathf.Max(cost, this.GetBuildingCost(sideTile));
			sideTile = this.self.Tiles.Get(to.X, from.Y);
			cost = Mathf.Max(cost, this.GetBuildingCost(sideTile));
		}
		return cost;
	}

	private float GetBuildingCost(TileContainer to)
	{
		TileEntity tileEntity = to.GetWallSegment();
		float result = this.wallCrossCost;
		if (tileEntity == null)
		{
			tileEntity = to.GetBuildingIfBlocking();
			result = this.buildingCrossCost;
		}
		if (tileEntity != null && !tileEntity.IsRemoved)
		{
			return result;
		}
		// In canvas mode, a tile with no unremoved wall or blocking building may still hold an
		// obstacle. The obstacle costs 100 when its building template is not walkableOnCanvas. An
		// obstacle with no building template costs nothing.
		if (this.isCanvas)
		{
			TileEntity obstacle = to.GetObstacle();
			if (obstacle != null && obstacle.TemplateAsBuilding != null && !obstacle.TemplateAsBuilding.walkableOnCanvas)
			{
				return this.buildingCrossCost;
			}
		}
		return 0f;
	}

	public override bool AcceptEnRouteTile(TileContainer tile, TileContainer goal)
	{
		return false;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		return new Vector2((float)tile.GetXWithOffset(), (float)tile.GetYWithOffset());
	}
}
