/*
 * Prices critter movement: a tile with a blocking building costs 3, and any other tile and every
 * step cost nothing.
 */
using UnityEngine;
public class CritterPathFinderControls : PathFinderControls
{
	public CritterPathFinderControls(TileEntity entity)
	{
	}

	public override float GetTileCost(TileContainer tile)
	{
		return (tile.GetBuildingIfBlocking() != null) ? 3f : 0f;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		return 0f;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		return new Vector2((float)tile.GetXWithOffset(), (float)tile.GetYWithOffset());
	}
}
