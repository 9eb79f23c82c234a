/// <summary>
/// The war's preparation stage.
/// </summary>
public class WarStagePre : WarContestStage
{
}
