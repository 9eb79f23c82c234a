/// <summary>
/// Marks a symbol that lives on a prefab of its own and is placed whole into other views.
/// </summary>
public interface PrefabSymbolic
{
}
