/*
 * Supplies tile and step costs to a pathfinder for a troop moving on the canvas. GetTileCost makes
 * unwalkable tiles impassable and adds a crowding cost for busy entities on tiles with no blocking
 * building, capped at 1. GetPassingCost charges for stepping onto a wall, blocking building,
 * obstacle or building, or for squeezing diagonally between two blocked tiles, and uses GetCost to
 * turn the entity into a price. Buildings whose template is walkableOnCanvas cost nothing, so the
 * troop may route straight through them.
 */
using System.Collections.Generic;
using UnityEngine;
public class CanvasTroopPathFinderControls : PathFinderControls
{
	public float radiusRequired = 0.4f;

	private readonly TileEntity self;

	private EntityNavigation navs;

	private ICollection<string> preferences;

	private readonly float baseBuildingCrossCost = 20f;

	private readonly float wallCrossCost = 200f;

	public CanvasTroopPathFinderControls(TileEntity entity)
	{
		this.self = entity;
		this.radiusRequired = entity.Template.GetPhysicalRadius();
		// The goal range is the entity's pathfinding range minus half a tile, floored at zero: a
		// range of 2.0 gives 1.5, and 0.3 gives 0.
		base.GoalRange = Mathf.Max(0f, entity.Abilities.GetPathfindingRange() - 0.5f);
		this.navs = entity.Navigation;
		this.preferences = this.navs.PrimaryPreferences;
		// An empty preference collection is stored as null, so a later check needs only a null
		// test to know there are no preferences.
		if (this.preferences != null && this.preferences.Count == 0)
		{
			this.preferences = null;
		}
	}

	public override float GetTileCost(TileContainer tile)
	{
		if (!this.self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}
		float crowdCost = 0f;
		if (tile.GetBuildingIfBlocking() == null)
		{
			List<TileEntity> entitiesByBlock = tile.EntitiesByBlock;
			if (entitiesByBlock.Count > 0)
			{
				TileEntity tileEntity = null;
				// Each busy entity other than this one adds half its physical radius: two busy
				// entities of radius 0.6 add 1.2, which the cap below cuts to 1.
				for (int i = entitiesByBlock.Count - 1; i >= 0; i--)
				{
					tileEntity = entitiesByBlock[i];
					if (tileEntity != null && tileEntity.Position.PhysicalRadius > 0f && tileEntity != this.self && tileEntity.Status.Busy)
					{
						crowdCost += tileEntity.Position.PhysicalRadius * 0.5f;
					}
				}
				if (crowdCost > 1f)
				{
					crowdCost = 1f;
				}
			}
		}
		return crowdCost;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		TileEntity wallOrBlockingBuilding = to.GetWallOrBlockingBuilding();
		if (wallOrBlockingBuilding != null)
		{
			if (!wallOrBlockingBuilding.IsRemoved)
			{
				return this.GetCost(wallOrBlockingBuilding);
			}
		}
		else if (from.X != to.X && from.Y != to.Y)
		{
			// On a diagonal step whose target has no blocker, the step is charged only when both
			// side tiles hold unremoved blockers, at the cheaper of the two. With one blocked side
			// the step falls through to the obstacle and building checks.
			TileContainer sideTile = this.self.Tiles.Get(from.X, to.Y);
			wallOrBlockingBuilding = sideTile.GetWallOrBlockingBuilding();
			if (wallOrBlockingBuilding != null && !wallOrBlockingBuilding.IsRemoved)
			{
				TileContainer otherSideTile = this.self.Tiles.Get(to.X, from.Y);
				TileEntity otherSideBlocker = otherSideTile.GetWallOrBlockingBuilding();
				if (otherSideBlocker != null && !otherSideBlocker.IsRemoved)
				{
					return Mathf.Min(this.GetCost(wallOrBlockingBuilding), this.GetCost(otherSideBlocker));
				}
			}
		}
		TileEntity obstacle = to.GetObstacle();
		if (obstacle != null)
		{
			return this.GetCost(obstacle);
		}
		TileEntity building = to.GetBuilding();
		if (building != null)
		{
			// A building that is not blocking the target costs a tenth of its crossing price, so 2
			// for an ordinary building.
			return this.GetCost(building) * 0.1f;
		}
		return 0f;
	}

	private float GetCost(TileEntity entity)
	{
		if (entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.walkableOnCanvas)
		{
			return 0f;
		}
		// An entity that is not walkable on the canvas costs 20, and a wall costs 220 (20 plus
		// 200).
		float cost = this.baseBuildingCrossCost;
		if (entity.IsWall())
		{
			cost += this.wallCrossCost;
		}
		return cost;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		return new Vector2((float)tile.GetXWithOffset(), (float)tile.GetYWithOffset());
	}
}
