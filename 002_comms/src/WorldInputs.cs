using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Turns where the player points into places the battle accepts: troops only where the
/// deployability map allows, spells anywhere on the ground, techniques anywhere in the world.
/// </summary>
public class WorldInputs
{
	/// <summary>
	/// How far from the pointed tile a free deploy spot is looked for.
	/// </summary>
	private const int SEARCH_RADIUS = 8;

	private readonly TileWorld world;

	public WorldInputs(TileWorld world)
	{
		this.world = world;
	}

	public Vector2? GetDeployablePositionNear(float x, float y, EntityTemplate troop)
	{
		return FindDeployable(Mathf.FloorToInt(x), Mathf.FloorToInt(y));
	}

	public Vector2? GetDeployablePositionNear(float x, float y, CombinerLevelTemplate combiner)
	{
		return FindDeployable(Mathf.FloorToInt(x), Mathf.FloorToInt(y));
	}

	/// <summary>
	/// Boosts are cast where pointed, as long as it is on the ground of the world.
	/// </summary>
	public Vector2? GetDeployablePositionNear(int x, int y, BattleBoost boost)
	{
		if (!world.Tiles.InRange(x, y))
		{
			return null;
		}
		return new Vector2(x + 0.5f, y + 0.5f);
	}

	public bool CanDeployTechniqueAt(float x, float y)
	{
		return world.Tiles.InRange((int)x, (int)y);
	}

	/// <summary>
	/// The nearest deployable tile centre, ring by ring; null when none is near enough.
	/// </summary>
	private Vector2? FindDeployable(int x, int y)
	{
		DeployabilityMap map = world.FindComponent<DeployabilityMap>();
		for (int ring = 0; ring <= SEARCH_RADIUS; ring++)
		{
			Vector2? best = null;
			float bestDistance = float.MaxValue;
			for (int dx = -ring; dx <= ring; dx++)
			{
				for (int dy = -ring; dy <= ring; dy++)
				{
					if (Mathf.Abs(dx) != ring && Mathf.Abs(dy) != ring)
					{
						continue;
					}
					int tx = x + dx;
					int ty = y + dy;
					if (IsDeployable(map, tx, ty))
					{
						float distance = dx * dx + dy * dy;
						if (distance < bestDistance)
						{
							bestDistance = distance;
							best = new Vector2(tx + 0.5f, ty + 0.5f);
						}
					}
				}
			}
			if (best.HasValue)
			{
				return best;
			}
		}
		return null;
	}

	private bool IsDeployable(DeployabilityMap map, int x, int y)
	{
		if (!world.Tiles.IsTileWalkable(x, y))
		{
			return false;
		}
		if (map != null)
		{
			return map.CanDeployAt(x, y);
		}
		TileContainer tile = world.Tiles.Get(x, y);
		return tile != null && tile.GetContainedBuilding() == null;
	}

	/// <summary>
	/// The ground point under a screen position, as world coordinates; with the offset, the point
	/// is lifted a little so a finger does not hide it.
	/// </summary>
	public Vector3 GetDeployPositionFromView(WorldView view, Vector3 screenPosition, bool withOffset = false)
	{
		if (withOffset)
		{
			screenPosition.y += Screen.height * 0.05f;
		}
		Vector3 viewPoint = view.Camera.ScreenToGroundPoint(screenPosition);
		return TileViewUtils.ViewToModel(viewPoint);
	}
}
