/// <summary>
/// Marks a wall wider than one tile.
/// </summary>
public class EntityLargeWall : EntityComponent
{
}
