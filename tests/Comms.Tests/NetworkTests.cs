using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using comms;
using com.torvinex.wolf.commands;
using gameserver;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The game's network (WolfNetwork, its queue and its commands) against the game server
	/// stand-in over TCP, at the host and port AppConfig names.
	/// </summary>
	[Collection("game")]
	public class NetworkTests : IDisposable
	{
		private readonly GameServer server;
		private readonly Session session;
		private readonly List<string> warnings = new List<string>();

		public NetworkTests()
		{
			PlayerLoop.Reset();
			Resources.Folder = Path.Combine(TestFolders.Root, "002_comms", "Resources");
			Application.persistentDataPath = Directory.CreateTempSubdirectory("comms-tests").FullName;
			if (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") == null)
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_PORT", FreePort().ToString());
			}
			Application.logMessageReceived += OnLog;

			server = new GameServer(AppConfig.Selected().networkConfig.port, Path.Combine(AppContext.BaseDirectory, "StartingPlayer.json"), Path.Combine(Resources.Folder, "configs"));
			server.Start();
			App.EnsureInit();
			PlayerLoop.RunFrame();
			session = Session.Create();
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			session.Destroy();
			PlayerLoop.Reset();
			server.Stop();
		}

		[Fact]
		public void QueuedCommandsFlushInABatchAndTheRepliesReachTheirCommandsById()
		{
			SignIn();

			WolfServiceResult sync = new WolfServiceResult();
			WolfServiceResult war = new WolfServiceResult();
			session.StartCoroutine(new SyncCommand().Execute(sync));
			session.StartCoroutine(new GetWarProgressCommand().Execute(war));
			RunUntil(() => sync.Finished && war.Finished);

			Assert.Equal(ReqRepType.syncReq, sync.Response.type);
			Assert.NotNull(sync.Response.respSync.player);
			Assert.Equal(ReqRepType.getWarProgressReq, war.Response.type);
			Assert.NotEqual(sync.Response.id, war.Response.id);
		}

		[Fact]
		public void ARefusedLoginShutsTheNetworkDownAndForgetsTheAccessCode()
		{
			server.RequiredAccessCode = "early";
			DeviceSettings.EarlyAccessCode = "late";
			WolfNetwork network = session.Network;
			network.GoOnline();
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Queueing);

			network.Auth();
			RunUntil(() => network.Status != WolfNetwork.WolfNetworkStatus.Authenticating);

			Assert.Equal(WolfNetwork.WolfNetworkStatus.Shutdown, network.Status);
			Assert.True(string.IsNullOrEmpty(DeviceSettings.EarlyAccessCode));
		}

		[Fact]
		public void ABatchAnsweredWithAnotherStatusThan200RaisesItsIncidentAndClearsTheQueue()
		{
			SignIn();
			// The account signs in elsewhere, so this session's ticket no longer counts.
			Player player = server.Players.FindByCinta(session.Network.AuthSettings.Cinta);
			server.Players.IssueTicket(player);

			WolfServiceResult sync = new WolfServiceResult();
			session.StartCoroutine(new SyncCommand().Execute(sync));
			RunUntil(() => session.Network.Status == WolfNetwork.WolfNetworkStatus.Shutdown);
			PlayerLoop.Run(10);

			Assert.Contains(warnings, w => w.Contains("logged in on another device"));
			Assert.False(sync.Finished);
		}

		private void SignIn()
		{
			WolfNetwork network = session.Network;
			network.GoOnline();
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Queueing);
			network.Auth();
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Queueing);
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Warning)
			{
				lock (warnings)
				{
					warnings.Add(condition);
				}
			}
		}

		/// <summary>
		/// Runs frames until the condition holds; the network's replies come in on its own thread.
		/// </summary>
		private static void RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(1);
			}
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
