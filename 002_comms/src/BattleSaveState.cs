/// <summary>
/// Progress of saving a battle: not started, in progress, or done.
/// </summary>
public enum BattleSaveState
{
	None,
	Saving,
	Saved
}
