/// <summary>
/// Marks the village's space bridge, where stored chests are opened.
/// </summary>
public class SpaceBridgeEntity : EntityComponent
{
}
