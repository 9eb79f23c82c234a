/*
 * Client platform for request headers; ios, being zero, is the default.
 */
namespace com.torvinex.network.proto
{
	public enum Platform
	{
		ios = 0
	}
}
