/*
 * Pairs a server-to-client header with the response's raw payload bytes.
 */
namespace com.torvinex.network.proto
{
	public class NetworkResponse {
		public ServerClientMessageHeader header;
		public byte[] payload;
	}
}
