/*
 * Lists the lookup kinds for ReqLogin; USERNAME is 0, the field's default.
 */
namespace com.torvinex.rpc.userservice
{
	public enum LookupKeyType
	{
		USERNAME = 0
	}
}
