/*
 * Prices paths for a unit that keeps well clear of walls and blocking buildings. The tile cost
 * matches the crowding rule of the canvas troop: unwalkable tiles are impassable and busy entities
 * add at most 1, but only on tiles with no wall segment or blocking building. Every step costs at
 * least 1, raised to the highest wall or building cost among the target tile and, on a diagonal,
 * both side tiles. AcceptEnRouteTile returns false for every tile.
 */
using System.Collections.Generic;
using UnityEngine;
public class CarPathFinderControls : PathFinderControls
{
	public float radiusRequired = 0.4f;

	private readonly TileEntity self;

	private readonly float buildingCrossCost = 100f;

	private readonly float wallCrossCost = 10000f;

	private readonly float baseCost = 1f;

	public CarPathFinderControls(TileEntity entity, float range)
	{
		this.self = entity;
		this.radiusRequired = entity.Template.GetPhysicalRadius();
		// The goal range is used exactly as passed in, with no reduction.
		base.GoalRange = range;
	}

	public override float GetTileCost(TileContainer tile)
	{
		if (!this.self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}
		float crowdCost = 0f;
		if (tile.GetBuildingIfBlocking() == null && tile.GetWallSegment() == null)
		{
			List<TileEntity> entitiesByBlock = tile.EntitiesByBlock;
			for (int i = entitiesByBlock.Count - 1; i >= 0; i--)
			{
				TileEntity tileEntity = entitiesByBlock[i];
				if (tileEntity.Position.PhysicalRadius > 0f && tileEntity != this.self && tileEntity.Status.Busy)
				{
					crowdCost += tileEntity.Position.PhysicalRadius * 0.5f;
				}
			}
			if (crowdCost > 1f)
			{
				crowdCost = 1f;
			}
		}
		return crowdCost;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		float cost = this.baseCost;
		cost = Mathf.Max(cost, this.GetBuildingCost(to));
		if (from.X != to.X && from.Y != to.Y)
		{
			TileContainer sideTile = this.self.Tiles.Get(from.X, to.Y);
			cost = Mathf.Max(cost, this.GetBuildingCost(sideTile));
			sideTile = this.self.Tiles.Get(to.X, from.Y);
			cost = Mathf.Max(cost, this.GetBuildingCost(sideTile));
			// A diagonal step over open ground costs 15, against 1 for a straight step.
			cost = Mathf.Max(cost, 15f);
		}
		return cost;
	}

	private float GetBuildingCost(TileContainer to)
	{
		// A wall segment is checked before a blocking building on the same tile, and either one
		// counts only while not removed: 10000 for a wall, 100 for a building, otherwise 0.
		float result = this.wallCrossCost;
		TileEntity tileEntity = to.GetWallSegment();
		if (tileEntity == null)
		{
			tileEntity = to.GetBuildingIfBlocking();
			result = this.buildingCrossCost;
		}
		if (tileEntity != null && !tileEntity.IsRemoved)
		{
			return result;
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
