using UnityEngine;

/// <summary>
/// A whole tile coordinate on the world grid.
/// </summary>
public class TilePosition
{
	public int x;

	public int y;

	public TilePosition(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// The tile's corner as a point on the ground.
	/// </summary>
	public static implicit operator Vector3(TilePosition position)
	{
		return new Vector3(position.x, position.y, 0f);
	}

	public override string ToString()
	{
		return "[" + x + "," + y + "]";
	}
}
