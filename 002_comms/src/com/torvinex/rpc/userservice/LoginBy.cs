/*
 * How a user logs in; two names alias the numbers of others.
 */
namespace com.torvinex.rpc.userservice
{
	public enum LoginBy
	{
		NEW = 0,
		CINTA = 1,
		USERNAME = 2,
		GAMECENTER = 3,
		GOOGLEPLAY = 4,
		FACEBOOK = 5,
		ANONYMOUS = 6,
		LOGIN_BY_HASH = 7,
		APPLEID = 8,
		APPLE_GAMECENTER = GAMECENTER,
		FACEBOOKSDK = FACEBOOK
	}
}
