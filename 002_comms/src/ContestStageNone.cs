using com.torvinex.wolf.config;

/// <summary>
/// The stage of a contest type that has no stage handler: nothing is running.
/// </summary>
public class ContestStageNone : ContestStageBase
{
	public ContestType Type { get; private set; }

	public ContestStageNone(ContestType type)
	{
		Type = type;
	}
}
