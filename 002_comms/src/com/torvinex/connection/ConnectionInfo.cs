/*
 * Holds a server host and port, fixed at construction.
 */
namespace com.torvinex.connection
{
	public class ConnectionInfo
	{
		public readonly string host;
		public readonly int port;

		public ConnectionInfo(string host, int port)
		{
			this.host = host;
			this.port = port;
		}
	}
}
