/// <summary>
/// Names the tile world log channel by the value of LogChannels.TileWorld.
/// </summary>
public static class LogChannel
{
	public const string TILE_WORLD = LogChannels.TileWorld;
}
