/// <summary>
/// Contract for a condition that evaluates to true or false against a RequirementContext.
/// </summary>
public interface IPredicate
{
	bool Evaluate(RequirementContext context);
}
