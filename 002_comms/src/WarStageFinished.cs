/// <summary>
/// The war's finished stage.
/// </summary>
public class WarStageFinished : WarContestStage
{
}
