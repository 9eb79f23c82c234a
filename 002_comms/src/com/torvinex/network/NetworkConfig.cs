namespace com.torvinex.network
{
	/// <summary>
	/// Where the gateway listens.
	/// </summary>
	public class NetworkConfig
	{
		public string host;
		public int port;
	}
}
