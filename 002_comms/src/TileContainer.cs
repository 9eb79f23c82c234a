using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// One tile of the world grid: the buildings whose footprint covers it and the units standing on
/// it.
/// </summary>
public class TileContainer
{
	public readonly int X;

	public readonly int Y;

	/// <summary>
	/// Units whose centre is on this tile.
	/// </summary>
	public readonly List<TileEntity> EntitiesByBlock = new List<TileEntity>();

	private readonly List<TileEntity> buildings = new List<TileEntity>();

	public TileContainer(int x, int y)
	{
		X = x;
		Y = y;
	}

	/// <summary>
	/// The centre of the tile.
	/// </summary>
	public float GetXWithOffset()
	{
		return X + 0.5f;
	}

	public float GetYWithOffset()
	{
		return Y + 0.5f;
	}

	public void AddBuilding(TileEntity entity)
	{
		if (!buildings.Contains(entity))
		{
			buildings.Add(entity);
		}
	}

	public void RemoveBuilding(TileEntity entity)
	{
		buildings.Remove(entity);
	}

	private TileEntity Find(System.Predicate<TileEntity> match)
	{
		for (int i = buildings.Count - 1; i >= 0; i--)
		{
			TileEntity entity = buildings[i];
			if (!entity.IsRemoved && match(entity))
			{
				return entity;
			}
		}
		return null;
	}

	private static bool IsObstacle(TileEntity entity)
	{
		return entity.TemplateAsBuilding.type == BuildingType.Obstacle;
	}

	public TileEntity GetContainedBuilding()
	{
		return Find(e => true);
	}

	public TileEntity GetWallSegment()
	{
		return Find(e => e.IsWall());
	}

	public TileEntity GetObstacle()
	{
		return Find(IsObstacle);
	}

	/// <summary>
	/// A building proper: neither a wall nor an obstacle.
	/// </summary>
	public TileEntity GetBuilding()
	{
		return Find(e => !e.IsWall() && !IsObstacle(e));
	}

	/// <summary>
	/// A building whose body fills its footprint, so units cannot walk through it.
	/// </summary>
	public TileEntity GetBuildingIfBlocking()
	{
		return Find(e => !e.IsWall() && !IsObstacle(e) && EntityConfigUtils.ObscuresPathFinding(e.TemplateAsBuilding));
	}

	public TileEntity GetWallOrBlockingBuilding()
	{
		return GetWallSegment() ?? GetBuildingIfBlocking();
	}

	public TileEntity GetWallOrBuildingOrObstacle()
	{
		return GetWallSegment() ?? GetBuilding() ?? GetObstacle();
	}

	public override string ToString()
	{
		return "(" + X + "," + Y + ")";
	}
}
