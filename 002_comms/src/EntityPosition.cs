using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Where an entity is and which way it faces. The centre is in tile units (x, y on the ground, z the
/// height); a building also covers TileWidth by TileHeight tiles from its top-left corner. Moves are
/// reported to the world's tile map, and ground units push each other apart through the world's
/// decollider.
/// </summary>
public class EntityPosition : EntityComponent
{
	private Vector3 center;
	private Vector3 facing = Vector3.zero;
	private Vector3 lastFacing = Vector3.zero;
	private bool flyingOverride;
	private int colliderReleases;
	private bool inDecollider;
	private Vector3 collisionForce;

	public Vector3 Center
	{
		get { return center; }
	}

	public new Vector3 CenterPosition
	{
		get { return center; }
	}

	public Vector3 Facing
	{
		get { return facing; }
	}

	/// <summary>
	/// The facing at the start of the current tick, for views that turn smoothly between ticks.
	/// </summary>
	public Vector3 LastFacing
	{
		get { return lastFacing; }
	}

	public int TileWidth
	{
		get { return Entity.TemplateAsBuilding != null ? Entity.TemplateAsBuilding.width : 1; }
	}

	public int TileHeight
	{
		get { return Entity.TemplateAsBuilding != null ? Entity.TemplateAsBuilding.height : 1; }
	}

	/// <summary>
	/// The top-left tile: of the footprint for a building, under the centre for anything else. A new
	/// instance each time, so callers may change it.
	/// </summary>
	public TilePosition TopLeft
	{
		get
		{
			if (Entity.TemplateAsBuilding != null)
			{
				return new TilePosition(Mathf.RoundToInt(center.x - TileWidth * 0.5f), Mathf.RoundToInt(center.y - TileHeight * 0.5f));
			}
			return new TilePosition(Mathf.FloorToInt(center.x), Mathf.FloorToInt(center.y));
		}
	}

	public TilePosition Tile
	{
		get { return TopLeft; }
	}

	public float PhysicalRadius
	{
		get { return EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template); }
	}

	/// <summary>
	/// Only units that move can be pushed; buildings and projectiles weigh nothing.
	/// </summary>
	public float Weight
	{
		get
		{
			if (!Entity.IsUnit || EntityTemplateCommonUtils.GetSpeed(Entity.Template) <= 0f)
			{
				return 0f;
			}
			return Mathf.Max(PhysicalRadius, 0.1f);
		}
	}

	public bool IsFlying
	{
		get { return flyingOverride || (Entity.TemplateAsTroop != null && TroopUtils.GetFlightHeight(Entity.TemplateAsTroop) > 0f); }
	}

	/// <summary>
	/// The height a flying unit keeps; 0 on the ground.
	/// </summary>
	public float FlightHeight
	{
		get
		{
			if (!IsFlying)
			{
				return 0f;
			}
			return Entity.TemplateAsTroop != null ? TroopUtils.GetFlightHeight(Entity.TemplateAsTroop) : center.z;
		}
	}

	public bool CollidesWithTroops
	{
		get { return !IsFlying; }
	}

	public bool CollidesWithBuildings
	{
		get { return !IsFlying; }
	}

	public bool CollidesWithWalls
	{
		get { return !IsFlying; }
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		Tiles.Place(Entity);
		UpdateDecollider();
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		Tiles.Remove(Entity);
		if (inDecollider)
		{
			World.Decollider.Remove(this);
			inDecollider = false;
		}
	}

	public override void Tick(float deltaTime)
	{
		lastFacing = facing;
	}

	/// <summary>
	/// A layout places an entity by its top-left tile.
	/// </summary>
	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		SetTopLeftPosition(to.x, to.y, 0f);
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		TilePosition topLeft = TopLeft;
		to.x = topLeft.x;
		to.y = topLeft.y;
	}

	public void SetCenterPosition(Vector3 position)
	{
		center = position;
		Moved();
	}

	public void SetCenterPosition(Vector2 position)
	{
		SetCenterPosition(new Vector3(position.x, position.y, center.z));
	}

	public void SetCenterPosition(float x, float y, float z = 0f)
	{
		SetCenterPosition(new Vector3(x, y, z));
	}

	public void SetTopLeftPosition(float x, float y, float z = 0f)
	{
		SetCenterPosition(new Vector3(x + TileWidth * 0.5f, y + TileHeight * 0.5f, z));
	}

	public void Translate(Vector3 delta)
	{
		if (delta != Vector3.zero)
		{
			SetCenterPosition(center + delta);
		}
	}

	/// <summary>
	/// Moves unless the new spot is inside a blocking building (or a wall) that is still standing;
	/// the flags let the mover ignore a kind of obstacle. True when the move was blocked.
	/// </summary>
	public bool TranslateWithCollisions(Vector3 delta, bool ignoreWalls, bool ignoreBuildings, bool ignoreTroops)
	{
		Vector3 target = center + delta;
		if (Entity.World != null && !IsFlying)
		{
			TileContainer tile = Tiles.Get((int)target.x, (int)target.y);
			if (tile == null || !Tiles.IsTileWalkable(tile.X, tile.Y))
			{
				return true;
			}
			TileEntity wall = ignoreWalls ? null : tile.GetWallSegment();
			TileEntity building = ignoreBuildings ? null : tile.GetBuildingIfBlocking();
			if ((wall != null && !wall.IsRemoved && wall != Entity) || (building != null && !building.IsRemoved && building != Entity))
			{
				return true;
			}
		}
		Translate(delta);
		return false;
	}

	public void FaceVector(Vector3 direction, bool instant = false)
	{
		direction.z = 0f;
		if (direction.sqrMagnitude > 0.000001f)
		{
			facing = direction.normalized;
			if (instant)
			{
				lastFacing = facing;
			}
		}
	}

	public void FaceVector(Vector2 direction)
	{
		FaceVector(new Vector3(direction.x, direction.y, 0f), false);
	}

	public void FacePosition(Vector3 position)
	{
		FaceVector(position - center, false);
	}

	public void FaceToTarget()
	{
		TileEntity target = Entity.TargetEntity;
		if (target != null)
		{
			FacePosition(target.CenterPosition);
		}
	}

	public float GetDistance(Vector3 position)
	{
		return (position - center).magnitude;
	}

	public bool IsInRange(Vector3 position, float range)
	{
		Vector3 delta = position - center;
		delta.z = 0f;
		return delta.sqrMagnitude <= range * range;
	}

	public bool IsInRange(TileEntity other, float range)
	{
		return other != null && GetDistanceFromOuterToOuter(other) <= range;
	}

	/// <summary>
	/// The gap between the two bodies: to the edge of a building's footprint, or to the other
	/// unit's radius. Never below 0.
	/// </summary>
	public float GetDistanceFromOuterToOuter(TileEntity other)
	{
		float distance;
		BuildingTemplate building = other.TemplateAsBuilding;
		if (building != null)
		{
			Vector3 topLeft = other.Position.TopLeft;
			float nearestX = Mathf.Clamp(center.x, topLeft.x, topLeft.x + building.width);
			float nearestY = Mathf.Clamp(center.y, topLeft.y, topLeft.y + building.height);
			distance = new Vector2(center.x - nearestX, center.y - nearestY).magnitude;
		}
		else
		{
			Vector3 delta = other.CenterPosition - center;
			delta.z = 0f;
			distance = delta.magnitude - other.Position.PhysicalRadius;
		}
		distance -= PhysicalRadius;
		return distance < 0f ? 0f : distance;
	}

	/// <summary>
	/// Flying units (and units flown by a technique) leave the ground collisions.
	/// </summary>
	public void SetFlyingOverride(bool flying)
	{
		flyingOverride = flying;
		UpdateDecollider();
	}

	/// <summary>
	/// Takes the unit out of ground collisions until every release is matched by a retain.
	/// </summary>
	public void ReleaseCollider()
	{
		colliderReleases++;
		UpdateDecollider();
	}

	public void RetainCollider()
	{
		if (colliderReleases > 0)
		{
			colliderReleases--;
		}
		UpdateDecollider();
	}

	private void UpdateDecollider()
	{
		if (Entity == null || Entity.World == null || World.Decollider == null)
		{
			return;
		}
		bool collides = Weight > 0f && !IsFlying && colliderReleases == 0 && !Entity.IsRemoved;
		if (collides && !inDecollider)
		{
			World.Decollider.Add(this);
			inDecollider = true;
		}
		else if (!collides && inDecollider)
		{
			World.Decollider.Remove(this);
			inDecollider = false;
		}
	}

	/// <summary>
	/// Adds up the pushes from overlapping units and from standing inside a blocking building. When
	/// mutual, the other unit of each pair gets the opposite push, so a pair is handled once.
	/// </summary>
	public void CalCollisionForces(bool ignoreWalls, bool ignoreBuildings, bool ignoreTroops, bool mutual, HashSet<TileEntity> done)
	{
		float radius = PhysicalRadius;
		if (!ignoreTroops)
		{
			Tiles.ForEachUnitNear(center, radius + 1f, other =>
			{
				if (other == Entity || done.Contains(other) || other.IsRemoved)
				{
					return;
				}
				EntityPosition otherPosition = other.Position;
				if (!otherPosition.inDecollider)
				{
					return;
				}
				Vector3 delta = center - otherPosition.center;
				delta.z = 0f;
				float overlap = radius + otherPosition.PhysicalRadius - delta.magnitude;
				if (overlap <= 0f)
				{
					return;
				}
				// Units on the same spot are parted along the line of their ids, so the result does
				// not depend on the order they are visited in.
				Vector3 direction = delta.sqrMagnitude > 0.000001f ? delta.normalized : (Entity.Id < other.Id ? Vector3.left : Vector3.right);
				float weight = Weight;
				float otherWeight = otherPosition.Weight;
				float share = otherWeight / (weight + otherWeight);
				collisionForce += direction * (overlap * share);
				if (mutual)
				{
					otherPosition.collisionForce -= direction * (overlap * (1f - share));
				}
			});
		}
		TileContainer tile = Tiles.Get((int)center.x, (int)center.y);
		if (tile != null)
		{
			TileEntity blocker = ignoreWalls ? null : tile.GetWallSegment();
			if (blocker == null && !ignoreBuildings)
			{
				blocker = tile.GetBuildingIfBlocking();
			}
			if (blocker != null && !blocker.IsRemoved && blocker != Entity.TargetEntity)
			{
				Vector3 away = center - blocker.CenterPosition;
				away.z = 0f;
				if (away.sqrMagnitude > 0.000001f)
				{
					collisionForce += away.normalized * 0.5f;
				}
			}
		}
	}

	/// <summary>
	/// A push is applied over a few ticks so units slide apart rather than jump.
	/// </summary>
	public void ApplyCollisionForces(float deltaTime)
	{
		if (collisionForce != Vector3.zero)
		{
			Vector3 step = Vector3.ClampMagnitude(collisionForce * 0.5f, 0.5f);
			step.x = ApeMath.Round(step.x, 3);
			step.y = ApeMath.Round(step.y, 3);
			step.z = 0f;
			collisionForce = Vector3.zero;
			TranslateWithCollisions(step, false, true, true);
		}
	}

	private void Moved()
	{
		if (Entity != null && Entity.World != null)
		{
			Tiles.Move(Entity);
		}
	}
}
