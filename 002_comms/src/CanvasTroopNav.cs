using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A troop at home: it strolls between free spots of the village, resting a while at each.
/// </summary>
public class CanvasTroopNav : EntityNavigation
{
	private readonly List<Vector2> path = new List<Vector2>();
	private int pathIndex;
	private float restLeft;

	/// <summary>
	/// The troop went to the player's last battle: it was sent out, and none of the player's troops
	/// was sent out after it.
	/// </summary>
	public bool IsBackFromBattle
	{
		get
		{
			TroopTemplate troop = Entity.TemplateAsTroop;
			if (troop == null || troop.troopUpgradePath == null || !Session.HasProfile)
			{
				return false;
			}
			PlayerTroops troops = Session.Instance.Profile.Troops;
			long used = troops.GetLastUsedTime(troop.troopUpgradePath);
			if (used <= 0)
			{
				return false;
			}
			foreach (TroopTemplate other in troops.GetTroopsUnlocked())
			{
				if (other != null && other.troopUpgradePath != null && troops.GetLastUsedTime(other.troopUpgradePath) > used)
				{
					return false;
				}
			}
			return true;
		}
	}

	public override void Tick(float deltaTime)
	{
		if (Busy)
		{
			return;
		}
		if (Travelling && !ReachedTargetPosition())
		{
			ApplyNavigation(deltaTime);
			return;
		}
		if (pathIndex < path.Count)
		{
			Vector2 next = path[pathIndex++];
			SetTravelTarget(new Vector3(next.x, next.y, 0f));
			ApplyNavigation(deltaTime);
			return;
		}
		StopTravelling();
		restLeft -= deltaTime;
		if (restLeft <= 0f)
		{
			restLeft = World.Random.Range(3f, 8f);
			PlanStroll();
		}
	}

	private void PlanStroll()
	{
		path.Clear();
		pathIndex = 0;
		int x = (int)CenterPosition.x + World.Random.Range(-6, 7);
		int y = (int)CenterPosition.y + World.Random.Range(-6, 7);
		TileContainer goal = Tiles.Get(x, y);
		if (goal == null || !Tiles.IsTileWalkable(x, y) || goal.GetBuildingIfBlocking() != null)
		{
			return;
		}
		TileContainer start = Tiles.Get(CenterPosition.x, CenterPosition.y);
		path.AddRange(PathFinder.FindPath(Tiles, start, goal, new CanvasTroopPathFinderControls(Entity)));
	}
}
