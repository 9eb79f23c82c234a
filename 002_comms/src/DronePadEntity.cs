/// <summary>
/// Marks a building that provides builder drones.
/// </summary>
public class DronePadEntity : EntityComponent
{
}
