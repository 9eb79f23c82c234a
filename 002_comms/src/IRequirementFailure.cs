/// <summary>
/// Contract that builds a short failure message from a requirement context.
/// </summary>
public interface IRequirementFailure
{
	string GetShortMessage(RequirementContext context);
}
