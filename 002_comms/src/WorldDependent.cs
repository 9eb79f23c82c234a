using UnityEngine;

/// <summary>
/// A behaviour that works on the world shown when it appears.
/// </summary>
public class WorldDependent : MonoBehaviour
{
	private TileWorld world;

	public TileWorld World
	{
		get
		{
			if (world == null)
			{
				world = WorldView.Current != null ? WorldView.Current.World : TileWorld.Primary;
			}
			return world;
		}
	}
}
