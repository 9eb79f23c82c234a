/*
 * Called when the network connection opens and when it closes.
 */
namespace com.torvinex.network
{
	public interface NetworkListener
	{
		void OnNetworkConnected();
		void OnNetworkDisconnected();
	}
}
