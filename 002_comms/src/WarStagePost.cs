/// <summary>
/// The war stage just after it ended.
/// </summary>
public class WarStagePost : WarContestStage
{
}
