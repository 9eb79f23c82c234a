/// <summary>
/// Marks a UI script as a symbol: a reusable widget whose parts are wired in its prefab.
/// </summary>
public interface Symbolic
{
}
