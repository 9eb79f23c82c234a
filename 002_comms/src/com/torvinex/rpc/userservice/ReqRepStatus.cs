/*
 * Status codes for user-service replies, where SUCCESS is the zero default.
 */
namespace com.torvinex.rpc.userservice
{
	public enum ReqRepStatus
	{
		SUCCESS = 0
	}
}
