using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using gameserver;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The troop and combiner commands' jobs as their callers run them, in a game started against
	/// the game server stand-in: the local change and the request the server received.
	/// </summary>
	[Collection("game")]
	public class TroopCommandTests : IDisposable
	{
		private readonly GameServer server;
		private readonly List<string> log = new List<string>();

		public TroopCommandTests()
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
			new GameObject("App").AddComponent<App>();
			RunUntil(() => Session.Exists && Session.Instance.CommsLoginFinished && Session.Instance.Scenes.AtHomeLand());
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

		private static UserProfile Profile
		{
			get { return Session.Instance.Profile; }
		}

		private Player Me
		{
			get { return server.Players.FindByClide(Profile.Clide); }
		}

		[Fact]
		public void AWorkshopUpgradeTakesTheTrooperToItsNextLevel()
		{
			TroopTemplate trooper = Config.Shared.GetTroopById("trooper-1");
			TroopTemplate next = Config.Shared.GetTroopById("trooper-2");
			TroopLevelTO level = Profile.Troops.GetTroopLevelByTroopId("trooper-1");
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			StartUpgradeTroopStageCommand.CreateAndEnqueue(trooper, 0);
			ReqUpgradeTroopStage started = Sent(r => r.upgradeTroopStage);
			Assert.Equal("trooper-1", started.troopId);
			Assert.Equal("trooper-1", Profile.Troops.GetUpgradeSlots()[0].troopId);
			Assert.Equal(started.startTime, level.upgradeStageStartTime);
			Assert.Equal(gold - next.costs[0].amount, Profile.Resources.Get(ResourceType.GOLD));
			Assert.Contains(Me.State.profile.resources, r => r.type == ResourceType.GOLD && r.amount == gold - next.costs[0].amount);

			FinishUpgradeTroopStageCommand.StartSequence(level, ServerTime.Instance.GetCurrentTimeLong());
			ReqFinishTroopStage finished = Sent(r => r.finishTroopStage);
			Assert.Equal("trooper-1", finished.troopIdBefore);
			Assert.Equal("trooper-2", finished.troopIdAfter);
			Assert.Equal("trooper-2", level.troopId);
			Assert.Equal("", Profile.Troops.GetUpgradeSlots()[0].troopId);
		}

		[Fact]
		public void ACombinerUnlockStartsAndIsSkippedToTheEnd()
		{
			ICombiner combiner = Profile.Combiners.FirstCombiner;
			int gold = Profile.Resources.Get(ResourceType.GOLD);

			StartUnlockCombinerCommand.CreateAndEnqueue(combiner.IdentityTemplate);
			ReqUnlockCombiner started = Sent(r => r.unlockCombiner);
			Assert.Equal(combiner.IdentityTemplate.id, started.combinerId);
			Assert.Equal(Combiner.UnlockState.Unlocking, combiner.UnlockStatus);
			Assert.Equal(gold - combiner.IdentityTemplate.unlockCosts[0].amount, Profile.Resources.Get(ResourceType.GOLD));
			int diamonds = Profile.Resources.Get(ResourceType.DIAMONDS);

			PayToSkipUnlockCombinerCommand.CreateAndEnqueue(combiner.LevelTO);
			ReqPayToSkipUnlockCombiner skipped = Sent(r => r.payToSkipUnlockCombiner);
			Assert.Equal(combiner.IdentityTemplate.id, skipped.combinerId);
			Assert.Equal(diamonds - skipped.cost.amount, Profile.Resources.Get(ResourceType.DIAMONDS));
			RunUntil(() => combiner.UnlockStatus == Combiner.UnlockState.Unlocked);
		}

		/// <summary>
		/// Runs frames until the server has received a request with this part, and returns the part.
		/// </summary>
		private T Sent<T>(Func<WolfServiceReq, T> part) where T : class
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
