/// <summary>
/// Codes of the incidents the game raises, in the numbering of ErrorCodes.
/// </summary>
public static class IncidentCode
{
	/// <summary>
	/// An alliance request the server did not carry out (the code the alliance commands raise).
	/// </summary>
	public const int Alliance = ErrorCodes.AllianceRoleChange;
}
