// Stands in for the game's server: listens on a TCP port and answers the client's framed requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.network.proto;
using raksha;

namespace gameserver
{
	/// <summary>
	/// Run in process: <c>new GameServer(port, dataFile).Start()</c>, then <c>Stop()</c>. Each
	/// frame carries the length of the rest (4 bytes, big-endian), the length of the header (4
	/// bytes, big-endian), the raksha header and the raksha payload; each request gets one reply
	/// carrying its token id. "userservice" takes logins, "gameservice" takes batches.
	/// </summary>
	public class GameServer
	{
		private readonly int port;
		private readonly Players players;
		private readonly UserService userService;
		private readonly GameService gameService;
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private TcpListener listener;
		private Thread acceptThread;

		/// <summary>
		/// dataFile: the starting player (JSON) every new account begins with; ServerData.json
		/// beside it, when there, sets up the rest. configFolder: the current configs (the game's
		/// baked ones, Resources/configs), sent to a client whose version differs; none are sent
		/// without it.
		/// </summary>
		public GameServer(int port, string dataFile, string configFolder = null)
		{
			this.port = port;
			players = new Players(dataFile);
			userService = new UserService(players);
			gameService = new GameService(players, ServerData.Load(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "ServerData.json")), new Configs(configFolder));
		}

		/// <summary>
		/// The accounts and what the server holds for each.
		/// </summary>
		public Players Players
		{
			get { return players; }
		}

		/// <summary>
		/// The alliances the players made. Lock on Players while reading them.
		/// </summary>
		public Alliances Alliances
		{
			get { return gameService.Alliances; }
		}

		/// <summary>
		/// The battles the players saved. Lock on Players while reading them.
		/// </summary>
		public Battles Battles
		{
			get { return gameService.Battles; }
		}

		/// <summary>
		/// The battles the clients saved (PvP and campaign), in the order saved. Lock on Players
		/// while reading them.
		/// </summary>
		public List<com.torvinex.wolf.model.BattleResultTO> SavedBattles()
		{
			return gameService.Battles.Saved();
		}

		/// <summary>
		/// When set, a login without this access code is refused (AUTH_CODE_REQUIRED).
		/// </summary>
		public string RequiredAccessCode
		{
			get { return userService.RequiredAccessCode; }
			set { userService.RequiredAccessCode = value; }
		}

		/// <summary>
		/// When set, a batch from a client of another version is answered with status 426 (upgrade
		/// required) and no payload.
		/// </summary>
		public string RequiredClientVersion { get; set; }

		/// <summary>
		/// The port it listens on (the one chosen by the system when constructed with 0).
		/// </summary>
		public int Port
		{
			get { return listener == null ? port : ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			acceptThread = new Thread(Accept);
			acceptThread.IsBackground = true;
			acceptThread.Name = "GameServer accept";
			acceptThread.Start();
		}

		public void Stop()
		{
			if (listener == null)
			{
				return;
			}
			listener.Stop();
			lock (clients)
			{
				foreach (TcpClient client in clients)
				{
					client.Close();
				}
				clients.Clear();
			}
			acceptThread.Join();
			listener = null;
		}

		private void Accept()
		{
			TcpListener l = listener;
			while (true)
			{
				TcpClient client;
				try
				{
					client = l.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				client.NoDelay = true;
				lock (clients)
				{
					clients.Add(client);
				}
				Thread thread = new Thread(() => Serve(client));
				thread.IsBackground = true;
				thread.Name = "GameServer client";
				thread.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				while (true)
				{
					byte[] headerBytes;
					byte[] payload;
					if (!Frames.Read(stream, out headerBytes, out payload))
					{
						break;
					}
					ClientServerMessageHeader header = ProtoItem.FromBytes<ClientServerMessageHeader>(headerBytes);
					ServerClientMessageHeader replyHeader = new ServerClientMessageHeader();
					replyHeader.tokenid = header.tokenid;
					byte[] reply = Answer(header, payload, replyHeader);
					Frames.Write(stream, replyHeader.ToBytes(), reply);
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException) && !(e is ObjectDisposedException))
				{
					Console.Error.WriteLine("GameServer: " + e);
				}
			}
			finally
			{
				lock (clients)
				{
					clients.Remove(client);
				}
				client.Close();
			}
		}

		private byte[] Answer(ClientServerMessageHeader header, byte[] payload, ServerClientMessageHeader replyHeader)
		{
			switch (header.service)
			{
				case "userservice":
					replyHeader.status = 200;
					return userService.Answer(payload);
				case "gameservice":
					if (RequiredClientVersion != null && header.version != RequiredClientVersion)
					{
						replyHeader.status = 426;
						return new byte[0];
					}
					replyHeader.status = 200;
					return gameService.Answer(header, payload);
				default:
					replyHeader.status = 404;
					return new byte[0];
			}
		}
	}
}
