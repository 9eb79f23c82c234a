/*
 * Named outcome codes whose integer values are set explicitly.
 */
namespace com.torvinex.wolf.commands
{
	public enum ResponseStatus
	{
		OK = 200,
		CONFLICT = 409,
		SERVICE_UNAVAILABLE = 503
	}
}
