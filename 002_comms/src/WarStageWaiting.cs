/// <summary>
/// The war's waiting stage.
/// </summary>
public class WarStageWaiting : WarContestStage
{
}
