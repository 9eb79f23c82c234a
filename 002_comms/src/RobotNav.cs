using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Ground navigation of a fighting unit: picks a target with its best ability, walks a path to a
/// spot in range of it and stands while the abilities do the fighting. A wall on the way becomes the
/// target until it falls.
/// </summary>
public class RobotNav : EntityNavigation
{
	/// <summary>
	/// Paths are searched again this often, since the battle around them changes.
	/// </summary>
	private const float REPATH_SECONDS = 2f;

	private readonly List<TileContainer> path = new List<TileContainer>();
	private int pathIndex;
	private TileEntity pathTarget;
	private float repathLeft;

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		AnnounceWhenAttackedByTroop();
	}

	public override void Tick(float deltaTime)
	{
		if (Entity.IsEnterring() || Busy)
		{
			Velocity = Vector3.zero;
			return;
		}
		repathLeft -= deltaTime;
		TileEntity target = TargetEntity;
		if (target == null || !target.Targetable)
		{
			FindAndSetTargetNav(null);
			target = TargetEntity;
			pathTarget = null;
		}
		if (target == null)
		{
			StopTravelling();
			Velocity = Vector3.zero;
			return;
		}
		AbilityTemplate ability = TargetingAbility ?? Abilities.GetBestAbilityToUseRightNow();
		if (ability != null && Abilities.IsTargetInRangeForAbility(target, ability))
		{
			StopTravelling();
			Velocity = Vector3.zero;
			Position.FaceToTarget();
			return;
		}
		if (pathTarget != target || repathLeft <= 0f)
		{
			FindPathTo(target, ability);
		}
		if (!Travelling || ReachedTargetPosition())
		{
			if (!NextWaypoint())
			{
				// At the end of the path and still out of range: straight at the target.
				SetTravelTarget(target.CenterPosition);
			}
		}
		ApplyNavigation(deltaTime);
	}

	private bool NextWaypoint()
	{
		while (pathIndex < path.Count)
		{
			TileContainer tile = path[pathIndex++];
			TileEntity blocker = tile.GetWallOrBlockingBuilding();
			if (blocker != null && !blocker.IsRemoved && blocker != TargetEntity && blocker.Owner != Entity.AssumedOwner)
			{
				// Breaks through whatever stands on the way.
				SetTargetEntity(blocker);
				SetTargetingAbility(Abilities.GetBestAbilityToUseRightNow());
				path.Clear();
				pathTarget = blocker;
				return false;
			}
			SetTravelTarget(new Vector3(tile.GetXWithOffset(), tile.GetYWithOffset(), 0f));
			return true;
		}
		return false;
	}

	private void FindPathTo(TileEntity target, AbilityTemplate ability)
	{
		repathLeft = REPATH_SECONDS;
		pathTarget = target;
		path.Clear();
		pathIndex = 0;
		TileContainer start = Tiles.Get(CenterPosition.x, CenterPosition.y);
		TileContainer goal = Tiles.GetBounded((int)target.CenterPosition.x, (int)target.CenterPosition.y);
		float range = (ability == null || ability.range == null ? 0f : ability.range.max) + target.Position.PhysicalRadius;
		path.AddRange(PathFinder.FindTilePath(Tiles, start, goal, new TroopControls(this, range)));
		if (Travelling)
		{
			NextWaypoint();
		}
	}

	public override void NearbyObstacleDestroyed(TileEntity entity, float distance)
	{
		repathLeft = 0f;
	}

	protected override void OnPreferenceOverrideChanged()
	{
		SetTargetEntity(null);
	}

	/// <summary>
	/// Walls and buildings can be crossed only by breaking them, which is dear; crowds of busy
	/// units cost a little.
	/// </summary>
	private class TroopControls : PathFinderControls
	{
		private readonly RobotNav nav;

		public TroopControls(RobotNav nav, float range)
		{
			this.nav = nav;
			GoalRange = range;
		}

		public override float GetTileCost(TileContainer tile)
		{
			if (!nav.Tiles.IsTileWalkable(tile.X, tile.Y))
			{
				return float.MaxValue;
			}
			float cost = 0f;
			List<TileEntity> units = tile.EntitiesByBlock;
			for (int i = units.Count - 1; i >= 0; i--)
			{
				if (units[i] != nav.Entity && units[i].Status.Busy)
				{
					cost += 0.25f;
				}
			}
			return Mathf.Min(cost, 1f);
		}

		public override float GetPassingCost(TileContainer from, TileContainer to)
		{
			TileEntity blocker = to.GetWallOrBlockingBuilding();
			if (blocker == null || blocker.IsRemoved || blocker == nav.TargetEntity)
			{
				return 0f;
			}
			if (blocker.IsWall())
			{
				return nav.wallsAreCheaper ? 10f : 40f;
			}
			return 60f;
		}

		public override Vector2 GetPosition(TileContainer tile)
		{
			return new Vector2(tile.GetXWithOffset(), tile.GetYWithOffset());
		}
	}
}
