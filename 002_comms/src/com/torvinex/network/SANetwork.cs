using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.connection;
using com.torvinex.network.proto;
using raksha;
using UnityEngine;

namespace com.torvinex.network
{
	/// <summary>
	/// The gateway over one TCP connection. Each message, either way, is a frame: the length of the
	/// rest (4 bytes, big-endian), the length of the header (4 bytes, big-endian), the
	/// raksha-encoded header, then the raksha-encoded payload. The gateway answers a request with a
	/// header carrying the request's token id; a message whose token id no request waits for is a
	/// push. A background thread connects and reads; whatever it hears is queued and handed to the
	/// game from the frame loop.
	/// </summary>
	public class SANetwork : INetwork
	{
		private const int MaxFrameBytes = 64 * 1024 * 1024;

		private class Connection
		{
			public TcpClient client;
			public NetworkStream stream;
		}

		private class Request
		{
			public INetworkResponseListener listener;
			public byte[] frame;
			public DateTime deadline;
		}

		/// <summary>
		/// Runs the network's queued callbacks on each frame.
		/// </summary>
		private class Dispatcher : MonoBehaviour
		{
			public SANetwork network;

			private void Update()
			{
				if (network != null)
				{
					network.Deliver();
				}
			}
		}

		private readonly NetworkConfig config;
		private readonly object sync = new object();
		private readonly Dictionary<string, Request> requests = new Dictionary<string, Request>();
		private readonly List<Request> unsent = new List<Request>();
		private readonly List<Action> callbacks = new List<Action>();
		private Connection connection;
		private Dispatcher dispatcher;
		private bool paused;
		private DateTime pausedAt;

		public NetworkListener NetworkListener { get; set; }

		public event Action<NetworkResponse> OnPushMessageReceived;

		public static INetwork Create(NetworkConfig config)
		{
			return new SANetwork(config);
		}

		private SANetwork(NetworkConfig config)
		{
			this.config = config;
			GameObject go = new GameObject("SANetwork");
			UnityEngine.Object.DontDestroyOnLoad(go);
			dispatcher = go.AddComponent<Dispatcher>();
			dispatcher.network = this;
		}

		public ConnectionInfo ConnectionInfo
		{
			get { return new ConnectionInfo(config.host, config.port); }
		}

		public void Connect()
		{
			Connection c;
			lock (sync)
			{
				// Already connected or connecting.
				if (connection != null)
				{
					return;
				}
				c = connection = new Connection();
			}

			Thread thread = new Thread(() => Run(c));
			thread.IsBackground = true;
			thread.Name = "SANetwork " + config.host + ":" + config.port;
			thread.Start();
		}

		public void Disconnect()
		{
			Lost(connection);
		}

		public void Pause()
		{
			lock (sync)
			{
				if (!paused)
				{
					paused = true;
					pausedAt = DateTime.UtcNow;
				}
			}
		}

		public void Resume()
		{
			lock (sync)
			{
				if (!paused)
				{
					return;
				}
				paused = false;
				// Time spent paused does not count against a request's timeout.
				TimeSpan pausedFor = DateTime.UtcNow - pausedAt;
				foreach (Request request in requests.Values)
				{
					request.deadline += pausedFor;
				}
			}
		}

		public void FlushCallsBlocking(int timeoutSeconds, bool runCallbacks)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
			lock (sync)
			{
				// Requests wait unsent only while a connection is being made.
				while (unsent.Count > 0 && connection != null)
				{
					TimeSpan left = end - DateTime.UtcNow;
					if (left <= TimeSpan.Zero)
					{
						break;
					}
					Monitor.Wait(sync, left);
				}
			}

			if (runCallbacks)
			{
				RunCallbacks();
			}
		}

		public void Send(ClientServerMessageHeader header, byte[] payload, INetworkResponseListener listener)
		{
			Request request = new Request();
			request.listener = listener;
			request.frame = Frame(header.ToBytes(), payload);
			request.deadline = DateTime.UtcNow.AddMilliseconds(listener.TimeoutMilliseconds);

			Connection lost = null;
			lock (sync)
			{
				requests[header.tokenid] = request;
				if (connection != null && connection.stream != null)
				{
					if (!Write(connection, request.frame))
					{
						lost = connection;
					}
				}
				else
				{
					unsent.Add(request);
				}
			}

			if (lost != null)
			{
				Lost(lost);
			}
		}

		public void Dispose()
		{
			Connection c;
			lock (sync)
			{
				c = connection;
				connection = null;
				requests.Clear();
				unsent.Clear();
				callbacks.Clear();
				Monitor.PulseAll(sync);
			}
			Close(c);

			if (dispatcher != null)
			{
				dispatcher.network = null;
				UnityEngine.Object.Destroy(dispatcher.gameObject);
				dispatcher = null;
			}
		}

		private void Run(Connection c)
		{
			try
			{
				TcpClient client = new TcpClient();
				client.NoDelay = true;
				c.client = client;
				client.Connect(config.host, config.port);

				lock (sync)
				{
					if (connection != c)
					{
						Close(c);
						return;
					}
					c.stream = client.GetStream();
					Post(() =>
					{
						if (NetworkListener != null)
						{
							NetworkListener.OnNetworkConnected();
						}
					});
					foreach (Request request in unsent)
					{
						if (!Write(c, request.frame))
						{
							break;
						}
					}
					unsent.Clear();
					Monitor.PulseAll(sync);
				}

				while (true)
				{
					byte[] frame = ReadFrame(c.stream);
					if (frame == null)
					{
						break;
					}
					Receive(frame);
				}
			}
			catch (Exception)
			{
				// A refused connection or a broken stream both end in Lost below.
			}

			Lost(c);
		}

		private void Receive(byte[] frame)
		{
			int headerLength = ReadInt(frame, 0);
			byte[] headerBytes = new byte[headerLength];
			Buffer.BlockCopy(frame, 4, headerBytes, 0, headerLength);
			byte[] payload = new byte[frame.Length - 4 - headerLength];
			Buffer.BlockCopy(frame, 4 + headerLength, payload, 0, payload.Length);

			NetworkResponse response = new NetworkResponse();
			response.header = ProtoItem.FromBytes<ServerClientMessageHeader>(headerBytes);
			response.payload = payload;

			lock (sync)
			{
				Request request;
				if (requests.TryGetValue(response.header.tokenid, out request))
				{
					requests.Remove(response.header.tokenid);
					Post(() => request.listener.OnNetworkResponse(response));
				}
				else
				{
					Post(() =>
					{
						if (OnPushMessageReceived != null)
						{
							OnPushMessageReceived(response);
						}
					});
				}
			}
		}

		/// <summary>
		/// Ends the connection once: the requests waiting on it are dropped and the listener hears
		/// OnNetworkDisconnected.
		/// </summary>
		private void Lost(Connection c)
		{
			lock (sync)
			{
				if (c == null || connection != c)
				{
					return;
				}
				connection = null;
				requests.Clear();
				unsent.Clear();
				PostDisconnected();
				Monitor.PulseAll(sync);
			}
			Close(c);
		}

		/// <summary>
		/// Called under the lock.
		/// </summary>
		private void PostDisconnected()
		{
			Post(() =>
			{
				if (NetworkListener != null)
				{
					NetworkListener.OnNetworkDisconnected();
				}
			});
		}

		private static void Close(Connection c)
		{
			if (c != null && c.client != null)
			{
				c.client.Close();
			}
		}

		/// <summary>
		/// Called under the lock.
		/// </summary>
		private void Post(Action callback)
		{
			callbacks.Add(callback);
		}

		private void Deliver()
		{
			if (paused)
			{
				return;
			}
			CheckTimeouts();
			RunCallbacks();
		}

		/// <summary>
		/// Runs the callbacks queued so far; those they queue in turn wait for the next frame.
		/// </summary>
		private void RunCallbacks()
		{
			Action[] due;
			lock (sync)
			{
				due = callbacks.ToArray();
				callbacks.Clear();
			}

			foreach (Action callback in due)
			{
				try
				{
					callback();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
			}
		}

		private void CheckTimeouts()
		{
			bool expired = false;
			lock (sync)
			{
				DateTime now = DateTime.UtcNow;
				List<string> tokens = new List<string>();
				foreach (KeyValuePair<string, Request> pair in requests)
				{
					if (pair.Value.deadline <= now)
					{
						tokens.Add(pair.Key);
					}
				}
				foreach (string token in tokens)
				{
					unsent.Remove(requests[token]);
					requests.Remove(token);
					expired = true;
				}
			}

			if (!expired)
			{
				return;
			}
			Connection c = connection;
			if (c != null)
			{
				Lost(c);
			}
			else
			{
				// Sent while there was no connection: the listener hears that there is none.
				lock (sync)
				{
					PostDisconnected();
				}
			}
		}

		private static byte[] Frame(byte[] header, byte[] payload)
		{
			byte[] frame = new byte[8 + header.Length + payload.Length];
			WriteInt(frame, 0, 4 + header.Length + payload.Length);
			WriteInt(frame, 4, header.Length);
			Buffer.BlockCopy(header, 0, frame, 8, header.Length);
			Buffer.BlockCopy(payload, 0, frame, 8 + header.Length, payload.Length);
			return frame;
		}

		private static bool Write(Connection c, byte[] frame)
		{
			try
			{
				c.stream.Write(frame, 0, frame.Length);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The frame after its length, or null at the end of the stream.
		/// </summary>
		private static byte[] ReadFrame(Stream stream)
		{
			byte[] length = new byte[4];
			if (!ReadFully(stream, length))
			{
				return null;
			}
			int size = ReadInt(length, 0);
			if (size < 4 || size > MaxFrameBytes)
			{
				throw new IOException("Bad frame length " + size);
			}
			byte[] frame = new byte[size];
			if (!ReadFully(stream, frame))
			{
				return null;
			}
			return frame;
		}

		private static bool ReadFully(Stream stream, byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}

		private static int ReadInt(byte[] bytes, int offset)
		{
			return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
		}

		private static void WriteInt(byte[] bytes, int offset, int value)
		{
			bytes[offset] = (byte)(value >> 24);
			bytes[offset + 1] = (byte)(value >> 16);
			bytes[offset + 2] = (byte)(value >> 8);
			bytes[offset + 3] = (byte)value;
		}
	}
}
