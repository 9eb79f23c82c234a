/// <summary>
/// Error codes for broad kinds of failure, where no finer code of ErrorCodes fits.
/// </summary>
public static class ErrorCategory
{
	public const int General = ErrorCodes.UnityError;

	public const int Comms = ErrorCodes.Net;
}
