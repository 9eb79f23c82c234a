/// <summary>
/// The stages of elite mode: outside a running elite mode, honour is capped at the elite
/// threshold.
/// </summary>
public abstract class EliteModeStage : ContestStageBase
{
	public virtual bool ShouldCapHonor()
	{
		return true;
	}
}
