/// <summary>
/// Elite mode when it is not running.
/// </summary>
public class EliteModeNone : EliteModeStage
{
}
