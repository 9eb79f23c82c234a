/*
 * StartEntrance builds waypoints from the entity's tile to the goal tile, always ending on the
 * exact point given, and calls ChangeForm when the entrance template has a form. Each Tick, unless
 * the entity is busy, spends that frame's walking distance along the waypoints, and may pass
 * several in one frame. When they run out, FinishEntrance calls ChangeForm again with its second
 * argument false and casts the troop's after-entrance ability on itself.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A deployed troop's arrival: from where it came down it makes its way to the spot it was sent
/// to (in its alternative form, if its entrance says so), and only then starts fighting.
/// </summary>
public class EntityEntrance : EntityComponent
{
	private readonly List<Vector2> path = new List<Vector2>();
	private int pathIndex;
	private bool enterring;

	public bool IsEnterring()
	{
		return enterring;
	}

	public void StartEntrance(float x, float y)
	{
		enterring = true;
		path.Clear();
		pathIndex = 0;
		TileContainer start = Tiles.Get(CenterPosition.x, CenterPosition.y);
		TileContainer goal = Tiles.GetBounded((int)x, (int)y);
		// No path is searched when the entity has no tile or already stands on the goal tile. The
		// final point is added either way, so the walk always ends at (x, y).
		if (start != null && start != goal)
		{
			path.AddRange(PathFinder.FindPath(Tiles, start, goal, new EntrancePathFinderControls(Entity, World.Setup.IsPeaceful)));
		}
		path.Add(new Vector2(x, y));
		EntranceTemplate entrance = TroopUtils.GetEntrance(Template);
		if (Entity.FormChange != null && entrance != null && entrance.changeForm != null)
		{
			Entity.FormChange.ChangeForm(entrance.changeForm, true, false, true);
		}
	}

	public override void Tick(float deltaTime)
	{
		if (!enterring || Busy)
		{
			return;
		}
		// This frame's distance is the navigation walk speed (or the template speed when there is
		// no navigation) times deltaTime.
		float step = (Navigation != null ? Navigation.WalkSpeed : EntityTemplateCommonUtils.GetSpeed(Template)) * deltaTime;
		while (step > 0f && pathIndex < path.Count)
		{
			Vector3 waypoint = new Vector3(path[pathIndex].x, path[pathIndex].y, CenterPosition.z);
			Vector3 toWaypoint = waypoint - CenterPosition;
			Position.FaceVector(toWaypoint, false);
			// Example: step 1.0 with a waypoint 0.4 away snaps to it and leaves 0.6 for the next
			// waypoint.
			if (toWaypoint.magnitude <= step)
			{
				Position.SetCenterPosition(waypoint);
				step -= toWaypoint.magnitude;
				pathIndex++;
			}
			else
			{
				// A partial move, with the step rounded to 3 decimals.
				Position.Translate(toWaypoint.normalized * ApeMath.Round(step, 3));
				step = 0f;
			}
		}
		// The path always holds at least the final point, so the entrance only finishes on a tick
		// that reaches it.
		if (pathIndex >= path.Count)
		{
			FinishEntrance();
		}
	}

	protected void FinishEntrance()
	{
		enterring = false;
		EntranceTemplate entrance = TroopUtils.GetEntrance(Template);
		if (Entity.FormChange != null && entrance != null && entrance.changeForm != null)
		{
			Entity.FormChange.ChangeForm(entrance.changeForm, false, false, true);
		}
		TroopTemplate troop = TemplateAsTroop;
		if (troop != null && troop.abilityAfterEntrance != null)
		{
			Abilities.CastCustomAbilityImmediately(troop.abilityAfterEntrance, CastData.CreateSelfCast(Entity));
		}
	}
}
