/*
 * Receives network responses; the timeout in milliseconds is settable.
 */
using com.torvinex.network.proto;

namespace com.torvinex.network
{
	public interface INetworkResponseListener
	{
		int TimeoutMilliseconds { get; set; }

		void OnNetworkResponse(NetworkResponse response);
	}
}
