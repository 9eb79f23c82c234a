/// <summary>
/// Result of an authorisation response: accepted or not authorised.
/// </summary>
public enum AuthResponseStatus
{
	OK,
	NOT_AUTHORISED
}
