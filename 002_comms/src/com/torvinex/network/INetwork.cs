using System;
using com.torvinex.connection;
using com.torvinex.network.proto;

namespace com.torvinex.network
{
	/// <summary>
	/// A connection to the game's gateway. Every callback (listener, responses, pushes) reaches the
	/// game on the main thread, from the frame loop.
	/// </summary>
	public interface INetwork
	{
		NetworkListener NetworkListener { get; set; }

		/// <summary>
		/// A message from the gateway that answers no waiting request.
		/// </summary>
		event Action<NetworkResponse> OnPushMessageReceived;

		ConnectionInfo ConnectionInfo { get; }

		/// <summary>
		/// Starts connecting; NetworkListener hears OnNetworkConnected or OnNetworkDisconnected.
		/// </summary>
		void Connect();

		void Disconnect();

		/// <summary>
		/// Holds callbacks and request timeouts until Resume.
		/// </summary>
		void Pause();

		void Resume();

		/// <summary>
		/// Waits up to timeoutSeconds for requests still waiting on the connection to be written;
		/// with runCallbacks, callbacks already queued are run now instead of on the next frame.
		/// </summary>
		void FlushCallsBlocking(int timeoutSeconds, bool runCallbacks);

		/// <summary>
		/// The listener hears the response whose header carries the request's token id. A request
		/// unanswered after the listener's TimeoutMilliseconds is dropped and the connection is
		/// taken as lost.
		/// </summary>
		void Send(ClientServerMessageHeader header, byte[] payload, INetworkResponseListener listener);

		void Dispose();
	}
}
