/// <summary>
/// Marks the village's combiner lab.
/// </summary>
public class EntityCombinerLab : EntityComponent
{
}
