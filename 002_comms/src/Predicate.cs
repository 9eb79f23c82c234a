using com.torvinex.wolf.config;

/// <summary>
/// A predicate over one requirement template of type T.
/// </summary>
public abstract class Predicate<T> : BasePredicate where T : RequirementTemplate
{
	protected readonly T template;

	protected Predicate(T template)
	{
		this.template = template;
	}

	public override RequirementTemplate Template
	{
		get { return template; }
	}
}
