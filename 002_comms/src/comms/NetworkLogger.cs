/*
 * Discards ordinary network log messages and forwards only errors to the net channel with the Net
 * error code.
 */
using com.torvinex.network;

namespace comms
{
	internal class NetworkLogger : INetworkLoggable
	{
		public void LogNetwork(string message)
		{
		}

		public void LogNetworkError(string message)
		{
			Logger.ErrorCh("net", ErrorCodes.Net, message);
		}
	}
}
