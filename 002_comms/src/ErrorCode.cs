/// <summary>
/// Error codes named for the game's own checks, in the numbering of ErrorCodes.
/// </summary>
public static class ErrorCode
{
	public const int WolfConfigUnknown = ErrorCodes.ConfigParse;

	/// <summary>
	/// The game's own state contradicts itself (a bug, not bad data).
	/// </summary>
	public const int LogicFlawed = ErrorCodes.SessionError;
}
