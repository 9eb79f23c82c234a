/// <summary>
/// Marks the village's workshop, where troops are upgraded.
/// </summary>
public class EntityBlacksmith : EntityComponent
{
}
