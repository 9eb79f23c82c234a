/*
 * Request kinds for the user service, numbered 0 to 2 in declaration order.
 */
namespace com.torvinex.rpc.userservice
{
	public enum ReqRepType
	{
		REQ_TYPE_LOGIN = 0,
		REQ_TYPE_RECOVER_LOGIN = 1,
		allInOneLoginReq = 2
	}
}
