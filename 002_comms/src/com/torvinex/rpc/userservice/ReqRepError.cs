/*
 * Error codes for user-service replies; AUTH_CODE_REQUIRED is 1, and no name is given to 0.
 */
namespace com.torvinex.rpc.userservice
{
	public enum ReqRepError
	{
		AUTH_CODE_REQUIRED = 1
	}
}
