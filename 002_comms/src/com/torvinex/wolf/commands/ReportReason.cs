/*
 * Reasons for a report, with PLAYER_NAME as the zero default.
 */
namespace com.torvinex.wolf.commands
{
	public enum ReportReason
	{
		PLAYER_NAME = 0,
		CHAT_MESSAGE = 1,
		ALLIANCENAME = 2
	}
}
