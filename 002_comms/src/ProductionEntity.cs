/// <summary>
/// Marks a building that produces a resource (a mine).
/// </summary>
public class ProductionEntity : EntityComponent
{
}
