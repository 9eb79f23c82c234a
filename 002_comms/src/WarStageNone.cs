/// <summary>
/// The war when none is running.
/// </summary>
public class WarStageNone : WarContestStage
{
}
