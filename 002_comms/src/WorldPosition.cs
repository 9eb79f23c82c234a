using UnityEngine;

/// <summary>
/// A point in world (model) space: x and y on the ground, z up. It converts to and from Vector3
/// as it is, so model points can be written either way.
/// </summary>
public struct WorldPosition
{
	public float x;

	public float y;

	public float z;

	public WorldPosition(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static implicit operator WorldPosition(Vector3 v)
	{
		return new WorldPosition(v.x, v.y, v.z);
	}

	public static implicit operator Vector3(WorldPosition p)
	{
		return new Vector3(p.x, p.y, p.z);
	}
}
