using UnityEngine;

/// <summary>
/// What a kind of mover pays to be on a tile and to pass from one tile to the next, for the
/// PathFinder. A tile costing float.MaxValue cannot be entered.
/// </summary>
public abstract class PathFinderControls
{
	/// <summary>
	/// The search ends on a tile this close to the goal.
	/// </summary>
	public float GoalRange { get; protected set; }

	public abstract float GetTileCost(TileContainer tile);

	public abstract float GetPassingCost(TileContainer from, TileContainer to);

	/// <summary>
	/// The point of the tile a path goes through.
	/// </summary>
	public abstract Vector2 GetPosition(TileContainer tile);

	/// <summary>
	/// Whether a tile within the goal range may end the path before the goal itself is reached.
	/// </summary>
	public virtual bool AcceptEnRouteTile(TileContainer tile, TileContainer goal)
	{
		return true;
	}
}
