using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using gameserver;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// Start-up as the start program runs it: the game server stand-in, the start object (App) and
	/// the frame loop, run here by the test; then the game's own code connects, signs in, syncs and
	/// loads the home world.
	/// </summary>
	[Collection("game")]
	public class StartupTests : IDisposable
	{
		private readonly GameServer server;
		private readonly List<string> log = new List<string>();

		public StartupTests()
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
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			if (Session.Exists)
			{
				Session.Instance.Destroy();
			}
			PlayerLoop.Reset();
			server.Stop();
		}

		[Fact]
		public void StartUpReachesTheHomeWorldAgainstTheServer()
		{
			new GameObject("App").AddComponent<App>();
			RunUntil(() => Session.Exists && Session.Instance.CommsLoginFinished && Session.Instance.Scenes.AtHomeLand());

			Assert.Contains(log, l => l.Contains("Finished task ConnectTask"));
			Assert.Contains(log, l => l.Contains("Finished task SyncLoadingTask"));
			Assert.True(Session.Instance.Network.IsOnline());
			Assert.NotEmpty(Session.Instance.Profile.World.Entities.Entities);
		}

		[Fact]
		public void ASyncWithoutAServerTakesTheOfflinePath()
		{
			new GameObject("App").AddComponent<App>();
			RunUntil(() => log.Exists(l => l.Contains("Running task SyncLoadingTask")));
			server.Stop();
			RunUntil(() => log.Exists(l => l.Contains("Could not connect to server")));

			Assert.False(Session.Instance.CommsLoginFinished);
		}

		[Fact]
		public void ASavedProfileLoadsBack()
		{
			new GameObject("App").AddComponent<App>();
			RunUntil(() => Session.Exists && Session.Instance.CommsLoginFinished && Session.Instance.Scenes.AtHomeLand());
			UserProfile played = Session.Instance.Profile;
			played.Save();

			UserProfile loaded = new UserProfile();
			loaded.Load(false);

			Assert.Equal(played.Clide, loaded.Clide);
			Assert.Equal(played.World.Entities.Entities.Count, loaded.World.Entities.Entities.Count);
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			lock (log)
			{
				log.Add(condition);
			}
		}

		/// <summary>
		/// Runs frames until the condition holds; the network's replies come in on its own thread.
		/// </summary>
		private void RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "timed out; last log lines: " + string.Join(" | ", log.GetRange(Math.Max(0, log.Count - 8), Math.Min(8, log.Count))));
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
