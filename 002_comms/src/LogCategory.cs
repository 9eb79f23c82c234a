/// <summary>
/// Error codes for logic failures, in their own range after ErrorCodes.
/// </summary>
public static class LogCategory
{
	public const int Common = 100;

	public const int LogicFlawed = 101;
}
