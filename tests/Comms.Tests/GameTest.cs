using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using gameserver;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// What the tests of the running game share: the baked resources and a fresh data folder, the
	/// game server stand-in on a free port, the game started as the start program starts it, the log
	/// lines, and the frame loop run until a condition holds.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly List<string> log = new List<string>();
		protected GameServer server;
		protected int timeout = 20;

		protected GameTest()
		{
			PlayerLoop.Reset();
			Resources.Folder = Path.Combine(TestFolders.Root, "002_comms", "Resources");
			Application.persistentDataPath = Directory.CreateTempSubdirectory("comms-tests").FullName;
			// The game's clock starts again with each test while the time of the last PvP search
			// stays, so it is forgotten, as a new start of the game would.
			typeof(AttackPlayerCommand).GetField("lastSearchTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
		}

		public virtual void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			if (Session.Exists)
			{
				Session.Instance.Destroy();
			}
			PlayerLoop.Reset();
			TileWorld.Primary = null;
			Session.IsHeadless = false;
			if (server != null)
			{
				server.Stop();
			}
		}

		protected static UserProfile Profile
		{
			get { return Session.Instance.Profile; }
		}

		protected Player Me
		{
			get { return server.Players.FindByClide(Profile.Clide); }
		}

		protected void StartServer()
		{
			if (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") == null)
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_PORT", FreePort().ToString());
			}
			Application.logMessageReceived += OnLog;
			server = new GameServer(AppConfig.Selected().networkConfig.port, Path.Combine(AppContext.BaseDirectory, "StartingPlayer.json"), Path.Combine(Resources.Folder, "configs"));
			server.Start();
		}

		protected void StartGame()
		{
			new GameObject("App").AddComponent<App>();
			RunUntil(() => Session.Exists && Session.Instance.CommsLoginFinished && Session.Instance.Scenes.AtHomeLand());
		}

		/// <summary>
		/// Runs frames until the server has received a request with this part, and returns the part.
		/// </summary>
		protected T Sent<T>(Func<WolfServiceReq, T> part) where T : class
		{
			T found = null;
			RunUntil(() =>
			{
				lock (server.Players)
				{
					found = Me.Received.Select(part).LastOrDefault(p => p != null);
				}
				return found != null;
			});
			// One more round so that the answer is handled.
			RunUntil(() => Session.Instance.Network.Status == WolfNetwork.WolfNetworkStatus.Queueing);
			return found;
		}

		protected virtual void OnLog(string condition, string stackTrace, LogType type)
		{
			lock (log)
			{
				log.Add(condition);
			}
		}

		/// <summary>
		/// Runs frames until the condition holds; the network's replies come in on its own thread.
		/// </summary>
		protected void RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.Elapsed < TimeSpan.FromSeconds(timeout), "timed out; last log lines: " + string.Join(" | ", log.GetRange(Math.Max(0, log.Count - 8), Math.Min(8, log.Count))));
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

		/// <summary>
		/// An open alliance founded by another account.
		/// </summary>
		protected gameserver.Alliance Others(string name)
		{
			Player founder = server.Players.Create(null);
			lock (server.Players)
			{
				gameserver.Alliance alliance = server.Alliances.Create(name, founder.State.profile.faction);
				alliance.Members.Add(founder.Clide);
				alliance.Roles[founder.Clide] = "leader";
				founder.State.alliance = alliance.Info;
				alliance.Info.memberCount = 1;
				return alliance;
			}
		}

		/// <summary>
		/// The player founds an alliance of their own, as the create command makes it.
		/// </summary>
		protected gameserver.Alliance Found()
		{
			CreateAllianceCommand.StartCoroutine("Wolves", "", "", AllianceTO.AllianceType.OPEN, ConfigUtils.RandomAllianceFlag(1));
			RunUntil(() => Session.Instance.MyAlliance != null);
			return server.Alliances.Find(Session.Instance.MyAlliance.Id);
		}

		/// <summary>
		/// Another account in the player's alliance, with the members list loaded.
		/// </summary>
		protected AllianceMember Member(gameserver.Alliance alliance)
		{
			Player other = server.Players.Create(null);
			lock (server.Players)
			{
				alliance.Members.Add(other.Clide);
				alliance.Roles[other.Clide] = "member";
			}
			bool loaded = false;
			GetAllianceMembersCommand.Request(Session.Instance.MyAlliance, resp => loaded = true, null);
			RunUntil(() => loaded);
			return Session.Instance.MyAlliance.Members.Find(other.Clide);
		}

		/// <summary>
		/// Polls now, as the poller does every poll interval, and waits for the answer.
		/// </summary>
		protected void Poll()
		{
			WolfServiceResult result = new WolfServiceResult();
			Session.Instance.StartCoroutine(new PollCommand().Execute(result));
			RunUntil(() => result.Finished);
		}
	}
}
