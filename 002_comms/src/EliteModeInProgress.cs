/// <summary>
/// Elite mode running: honour goes past the elite threshold.
/// </summary>
public class EliteModeInProgress : EliteModeStage
{
	public override bool ShouldCapHonor()
	{
		return false;
	}
}
