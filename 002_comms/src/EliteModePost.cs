/// <summary>
/// Elite mode stage just after it ended.
/// </summary>
public class EliteModePost : EliteModeStage
{
}
