using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The world grid. Buildings are registered on every tile of their footprint and units on the tile
/// under their centre; range queries walk the world's entity list in order, so their results do
/// not depend on where entities were registered.
/// </summary>
public class TileMap
{
	/// <summary>
	/// Target searches allowed per tick, so many defences do not all search on the same tick.
	/// </summary>
	private const int SEARCHES_PER_TICK = 8;

	private readonly TileWorld world;
	private readonly TileContainer[,] tiles;
	private readonly Dictionary<TileEntity, List<TileContainer>> placed = new Dictionary<TileEntity, List<TileContainer>>();
	private uint searchTick = uint.MaxValue;
	private int searchesThisTick;

	public readonly int Width;

	public readonly int Height;

	public TileMap(TileWorld world, int width, int height)
	{
		this.world = world;
		Width = width;
		Height = height;
		tiles = new TileContainer[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				tiles[x, y] = new TileContainer(x, y);
			}
		}
	}

	public bool InRange(int x, int y)
	{
		return x >= 0 && y >= 0 && x < Width && y < Height;
	}

	/// <summary>
	/// Null outside the grid.
	/// </summary>
	public TileContainer Get(int x, int y)
	{
		return InRange(x, y) ? tiles[x, y] : null;
	}

	public TileContainer Get(float x, float y)
	{
		return Get(Mathf.FloorToInt(x), Mathf.FloorToInt(y));
	}

	/// <summary>
	/// The nearest tile of the grid.
	/// </summary>
	public TileContainer GetBounded(int x, int y)
	{
		return tiles[Mathf.Clamp(x, 0, Width - 1), Mathf.Clamp(y, 0, Height - 1)];
	}

	/// <summary>
	/// Inside the grid and outside the corners the canvas layout cuts off.
	/// </summary>
	public bool IsTileWalkable(int x, int y)
	{
		if (!InRange(x, y))
		{
			return false;
		}
		WorldSetup setup = world.Setup;
		int fromRight = Width - 1 - x;
		int fromTop = Height - 1 - y;
		if (setup.CutBottomLeft > 0 && x + y < setup.CutBottomLeft)
		{
			return false;
		}
		if (setup.CutBottomRight > 0 && fromRight + y < setup.CutBottomRight)
		{
			return false;
		}
		if (setup.CutTopLeft > 0 && x + fromTop < setup.CutTopLeft)
		{
			return false;
		}
		if (setup.CutTopRight > 0 && fromRight + fromTop < setup.CutTopRight)
		{
			return false;
		}
		return true;
	}

	public void Place(TileEntity entity)
	{
		Move(entity);
	}

	/// <summary>
	/// Re-registers the entity where its position now is.
	/// </summary>
	public void Move(TileEntity entity)
	{
		List<TileContainer> covered;
		if (!placed.TryGetValue(entity, out covered))
		{
			covered = new List<TileContainer>();
			placed[entity] = covered;
		}
		if (entity.TemplateAsBuilding != null)
		{
			foreach (TileContainer tile in covered)
			{
				tile.RemoveBuilding(entity);
			}
			covered.Clear();
			TilePosition topLeft = entity.Position.Tile;
			for (int x = 0; x < entity.Position.TileWidth; x++)
			{
				for (int y = 0; y < entity.Position.TileHeight; y++)
				{
					TileContainer tile = Get(topLeft.x + x, topLeft.y + y);
					if (tile != null)
					{
						tile.AddBuilding(entity);
						covered.Add(tile);
					}
				}
			}
		}
		else
		{
			TileContainer tile = Get(entity.CenterPosition.x, entity.CenterPosition.y);
			if (covered.Count == 1 && covered[0] == tile)
			{
				return;
			}
			foreach (TileContainer old in covered)
			{
				old.EntitiesByBlock.Remove(entity);
			}
			covered.Clear();
			if (tile != null)
			{
				tile.EntitiesByBlock.Add(entity);
				covered.Add(tile);
			}
		}
	}

	public void Remove(TileEntity entity)
	{
		List<TileContainer> covered;
		if (placed.TryGetValue(entity, out covered))
		{
			foreach (TileContainer tile in covered)
			{
				tile.RemoveBuilding(entity);
				tile.EntitiesByBlock.Remove(entity);
			}
			placed.Remove(entity);
		}
	}

	public bool HasCycleToSearchEntity()
	{
		if (searchTick != world.TickNumber)
		{
			searchTick = world.TickNumber;
			searchesThisTick = 0;
		}
		return searchesThisTick < SEARCHES_PER_TICK;
	}

	public void SearchedEntity()
	{
		searchesThisTick++;
	}

	/// <summary>
	/// Calls back for each entity whose body edge lies between min and max from the position
	/// (negative when the position is inside the body). The walk stops when the callback returns
	/// false.
	/// </summary>
	public void ForEachEntityInRange(Vector3 position, float min, float max, Func<TileEntity, float, bool> callback)
	{
		ForEachEntityInRange(position, min, max, callback, false, 0f);
	}

	/// <summary>
	/// The searcher's own radius is taken off the distance too, so ranges count from body to body.
	/// </summary>
	public void ForEachEntityInRange(Vector3 position, FloatRange range, Func<TileEntity, float, bool> callback, bool targetableOnly, float searcherRadius)
	{
		float min = range == null ? 0f : range.min;
		float max = range == null ? 0f : range.max;
		ForEachEntityInRange(position, min, max, callback, targetableOnly, searcherRadius);
	}

	public void ForEachEntityInRange(Vector3 position, float min, float max, Func<TileEntity, float, bool> callback, bool targetableOnly, float searcherRadius)
	{
		List<TileEntity> entities = world.Entities.Entities;
		for (int i = 0; i < entities.Count; i++)
		{
			TileEntity entity = entities[i];
			if (entity.IsRemoved || (targetableOnly && !entity.Targetable))
			{
				continue;
			}
			float distance = DistanceToBody(position, entity) - searcherRadius;
			if (distance >= min && distance <= max)
			{
				if (!callback(entity, distance))
				{
					return;
				}
			}
		}
	}

	private static float DistanceToBody(Vector3 position, TileEntity entity)
	{
		BuildingTemplate building = entity.TemplateAsBuilding;
		if (building != null)
		{
			Vector3 topLeft = entity.Position.TopLeft;
			float nearestX = Mathf.Clamp(position.x, topLeft.x, topLeft.x + building.width);
			float nearestY = Mathf.Clamp(position.y, topLeft.y, topLeft.y + building.height);
			float outside = new Vector2(position.x - nearestX, position.y - nearestY).magnitude;
			if (outside > 0f)
			{
				return outside;
			}
			Vector2 fromCenter = new Vector2(position.x - entity.CenterPosition.x, position.y - entity.CenterPosition.y);
			return fromCenter.magnitude - Mathf.Min(building.width, building.height) * 0.5f;
		}
		Vector2 delta = new Vector2(position.x - entity.CenterPosition.x, position.y - entity.CenterPosition.y);
		return delta.magnitude - entity.Position.PhysicalRadius;
	}

	/// <summary>
	/// Units standing within the range of the position, nearest tiles first.
	/// </summary>
	public void ForEachUnitNear(Vector3 position, float range, Action<TileEntity> callback)
	{
		int x0 = Mathf.FloorToInt(position.x - range);
		int x1 = Mathf.FloorToInt(position.x + range);
		int y0 = Mathf.FloorToInt(position.y - range);
		int y1 = Mathf.FloorToInt(position.y + range);
		for (int x = x0; x <= x1; x++)
		{
			for (int y = y0; y <= y1; y++)
			{
				TileContainer tile = Get(x, y);
				if (tile != null && tile.EntitiesByBlock.Count > 0)
				{
					foreach (TileEntity entity in tile.EntitiesByBlock.ToArray())
					{
						callback(entity);
					}
				}
			}
		}
	}

	/// <summary>
	/// Tiles of the rectangle that lie on the grid; the walk stops when the callback returns false.
	/// </summary>
	public void ForEachTileContainerInArea(int x0, int y0, int x1, int y1, Func<TileContainer, bool> callback)
	{
		for (int x = x0; x <= x1; x++)
		{
			for (int y = y0; y <= y1; y++)
			{
				TileContainer tile = Get(x, y);
				if (tile != null && !callback(tile))
				{
					return;
				}
			}
		}
	}
}
