/*
 * Runs the game's network layer against the test server over TCP without starting the game. The
 * constructor starts the server, initializes the app and creates a bare Session, and the tests
 * drive that session's WolfNetwork by hand. Going online moves the network to Queueing, and Auth
 * passes through Authenticating and returns to Queueing when it succeeds. Commands run as
 * coroutines on the session, each filling a WolfServiceResult. The tests cover batching with
 * replies matched by id, a refused login, and a batch rejected with a status other than 200, after
 * which a later command signs in again.
 */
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
	public class NetworkTests : GameTest
	{
		private readonly Session session;

		public NetworkTests()
		{
			timeout = 10;
			StartServer();
			App.EnsureInit();
			// One frame runs so the app's start-up finishes before the session is created.
			PlayerLoop.RunFrame();
			session = Session.Create();
		}

		[Fact]
		public void QueuedCommandsFlushInABatchAndTheRepliesReachTheirCommandsById()
		{
			SignIn();

			WolfServiceResult sync = new WolfServiceResult();
			WolfServiceResult war = new WolfServiceResult();
			session.StartCoroutine(new SyncCommand().Execute(sync));
			session.StartCoroutine(new GetWarProgressCommand().Execute(war));
			// Both commands start before any frame runs, so they go out in one batch, and each
			// result is filled from the reply that carries its own request id.
			RunUntil(() => sync.Finished && war.Finished);

			Assert.Equal(ReqRepType.syncReq, sync.Response.type);
			Assert.NotNull(sync.Response.respSync.player);
			Assert.Equal(ReqRepType.getWarProgressReq, war.Response.type);
			Assert.NotEqual(sync.Response.id, war.Response.id);
		}

		[Fact]
		public void ARefusedLoginShutsTheNetworkDownAndForgetsTheAccessCode()
		{
			// The server wants "early" but the device sends "late", so the login is refused.
			server.RequiredAccessCode = "early";
			DeviceSettings.EarlyAccessCode = "late";
			WolfNetwork network = session.Network;
			network.GoOnline();
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Queueing);

			network.Auth();
			RunUntil(() => network.Status != WolfNetwork.WolfNetworkStatus.Authenticating);

			// The extra frames let the refusal be handled before the state is checked.
			PlayerLoop.Run(10);

			Assert.Equal(WolfNetwork.WolfNetworkStatus.Shutdown, network.Status);
			Assert.True(string.IsNullOrEmpty(DeviceSettings.EarlyAccessCode));

			// The network stays down until the next command signs in again.
			DeviceSettings.EarlyAccessCode = "early";
			WolfServiceResult sync = new WolfServiceResult();
			session.StartCoroutine(new SyncCommand().Execute(sync));
			RunUntil(() => sync.Finished);
			Assert.NotNull(sync.Response.respSync.player);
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

			Assert.Contains(log, w => w.Contains("logged in on another device"));
			// The command caught in the rejected batch never finishes, because the queue is
			// cleared.
			Assert.False(sync.Finished);

			// The next command signs in again.
			WolfServiceResult next = new WolfServiceResult();
			session.StartCoroutine(new SyncCommand().Execute(next));
			RunUntil(() => next.Finished);
			Assert.NotNull(next.Response.respSync.player);
		}

		private void SignIn()
		{
			WolfNetwork network = session.Network;
			network.GoOnline();
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Queueing);
			network.Auth();
			RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Queueing);
		}

		/// <summary>
		/// Only warnings are passed on to the base handler, so other log types never reach this
		/// test's log.
		/// </summary>
		protected override void OnLog(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Warning)
			{
				base.OnLog(condition, stackTrace, type);
			}
		}
	}
}
