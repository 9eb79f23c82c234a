/*
 * Takes network log messages, with errors going through their own method.
 */
namespace com.torvinex.network
{
	public interface INetworkLoggable
	{
		void LogNetwork(string message);
		void LogNetworkError(string message);
	}
}
