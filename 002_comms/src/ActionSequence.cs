using com.torvinex.wolf.config;

/// <summary>
/// Config actions run one after another (a tutorial step, a prompt's actions); Ended once they
/// have all run.
/// </summary>
public class ActionSequence
{
	public readonly BaseAction[] Actions;

	public ActionSequence(BaseAction[] actions)
	{
		Actions = actions ?? new BaseAction[0];
		Ended = Actions.Length == 0;
	}

	public bool Ended { get; internal set; }
}
