using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public static class TileWorldUtils
{
	/// <summary>
	/// Standing buildings of the defending owner (the village's own) on that upgrade path.
	/// </summary>
	public static int CountBuildingsByUpgradePath(TileWorld world, string upgradePathId)
	{
		int count = 0;
		if (world == null)
		{
			return count;
		}
		world.Entities.ForEachBuilding(building =>
		{
			if (building.TemplateAsBuilding.buildingUpgradePath_id == upgradePathId && building.Entity.Owner == world.DefensiveOwner)
			{
				count++;
			}
			return true;
		});
		return count;
	}

	/// <summary>
	/// The lowest castle level whose maximum for the building's upgrade path is above what stands
	/// already; int.MaxValue when no level allows one more.
	/// </summary>
	public static int CanBuildAnotherAtCastleLevel(TileWorld world, BuildingTemplate building)
	{
		BuildingUpgradePath path = building.buildingUpgradePath;
		if (path == null)
		{
			return 0;
		}
		int count = CountBuildingsByUpgradePath(world, path.id);
		int[] maximum = path.maximumPerCastleLevel;
		for (int level = 0; level < maximum.Length; level++)
		{
			if (maximum[level] > count)
			{
				return level;
			}
		}
		return int.MaxValue;
	}

	/// <summary>
	/// What going from one castle level to another unlocks: per building upgrade path, how many
	/// more may be built and the highest level of it the new castle level allows, for each path
	/// where either grew.
	/// </summary>
	/// <summary>
	/// What the profile's next castle level unlocks, the given number of levels on from its own.
	/// </summary>
	public static List<BuildingCastleUnlock> FindBuildingsUnlocked(PlayerProfile profile, int levelsOn)
	{
		int from = profile.CastleLevel + levelsOn;
		return FindBuildingsUnlocked(from, from + 1);
	}

	public static List<BuildingCastleUnlock> FindBuildingsUnlocked(int fromCastleLevel, int toCastleLevel)
	{
		List<BuildingCastleUnlock> unlocks = new List<BuildingCastleUnlock>();
		GameConfig config = Config.Shared;
		foreach (BuildingUpgradePath path in config.buildingUpgradePaths)
		{
			int before = MaximumAtCastleLevel(path, fromCastleLevel);
			int after = MaximumAtCastleLevel(path, toCastleLevel);
			BuildingTemplate bestBefore = HighestLevelAllowed(config, path, fromCastleLevel);
			BuildingTemplate bestAfter = HighestLevelAllowed(config, path, toCastleLevel);
			if (bestAfter == null || after <= 0)
			{
				continue;
			}
			bool changedLevel = bestBefore != null && bestAfter.level > bestBefore.level;
			if (after > before || changedLevel)
			{
				unlocks.Add(new BuildingCastleUnlock
				{
					template = bestAfter,
					AddCount = after - before,
					IsNew = before <= 0,
					ChangedLevel = changedLevel
				});
			}
		}
		return unlocks;
	}

	private static int MaximumAtCastleLevel(BuildingUpgradePath path, int castleLevel)
	{
		int[] maximum = path.maximumPerCastleLevel;
		if (maximum.Length == 0 || castleLevel < 0)
		{
			return 0;
		}
		return maximum[Mathf.Min(castleLevel, maximum.Length - 1)];
	}

	/// <summary>
	/// The highest level of the path whose castle level requirement the castle level meets.
	/// </summary>
	private static BuildingTemplate HighestLevelAllowed(GameConfig config, BuildingUpgradePath path, int castleLevel)
	{
		BuildingTemplate best = null;
		foreach (BuildingTemplate building in config.buildings)
		{
			if (building.buildingUpgradePath_id != path.id)
			{
				continue;
			}
			CastleLevelRequirement requirement = building.requirement as CastleLevelRequirement;
			if (requirement != null && requirement.minCastleLevel > castleLevel)
			{
				continue;
			}
			if (best == null || building.level > best.level)
			{
				best = building;
			}
		}
		return best;
	}

	public static TilePosition FindFreeSpaceToFit(TileWorld world, Vector3 near, BuildingTemplate building)
	{
		return FindFreeSpaceToFit(world, new TilePosition((int)near.x, (int)near.y), new Vector2(building.width, building.height));
	}

	/// <summary>
	/// The top-left tile nearest to the start (in rings around it) where an area of the size is
	/// walkable and free of buildings; (-1, -1) when the world has no such place.
	/// </summary>
	public static TilePosition FindFreeSpaceToFit(TileWorld world, TilePosition start, Vector2 size)
	{
		int width = Mathf.Max(1, (int)size.x);
		int height = Mathf.Max(1, (int)size.y);
		TileMap tiles = world.Tiles;
		int maxRing = Mathf.Max(tiles.Width, tiles.Height);
		for (int ring = 0; ring <= maxRing; ring++)
		{
			for (int dx = -ring; dx <= ring; dx++)
			{
				for (int dy = -ring; dy <= ring; dy++)
				{
					if (Mathf.Abs(dx) != ring && Mathf.Abs(dy) != ring)
					{
						continue;
					}
					int x = start.x + dx;
					int y = start.y + dy;
					if (IsAreaFree(tiles, x, y, width, height))
					{
						return new TilePosition(x, y);
					}
				}
			}
		}
		return new TilePosition(-1, -1);
	}

	private static bool IsAreaFree(TileMap tiles, int x0, int y0, int width, int height)
	{
		for (int x = x0; x < x0 + width; x++)
		{
			for (int y = y0; y < y0 + height; y++)
			{
				TileContainer tile = tiles.Get(x, y);
				if (tile == null || !tiles.IsTileWalkable(x, y) || tile.GetContainedBuilding() != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Troops come down at the landing zone nearest to where they were sent, and walk from there.
	/// Without landing zones they come down where they were sent.
	/// </summary>
	public static Vector3 CalculateLandingPositionForShuttle(float x, float y, TileWorld world, out LandingPadTemplate landingPad)
	{
		landingPad = null;
		LandingPadTemplate[] zones = world.Setup.CanvasLayout == null ? null : world.Setup.LandingZones;
		if (zones == null || zones.Length == 0)
		{
			return new Vector3(x, y, 0f);
		}
		Vector3 best = new Vector3(x, y, 0f);
		float bestDistance = float.MaxValue;
		foreach (LandingPadTemplate zone in zones)
		{
			if (zone == null || zone.bounds == null || zone.bounds.min == null)
			{
				continue;
			}
			float sizeX = zone.bounds.size == null ? 0f : zone.bounds.size.x;
			float sizeY = zone.bounds.size == null ? 0f : zone.bounds.size.y;
			Vector3 center = new Vector3(zone.bounds.min.x + sizeX * 0.5f, zone.bounds.min.y + sizeY * 0.5f, 0f);
			float distance = (center - new Vector3(x, y, 0f)).sqrMagnitude;
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = center;
				landingPad = zone;
			}
		}
		return best;
	}
}
