/*
 * Drives the game's start-up through its frame loop against a local GameServer and judges it by
 * the log lines written to `log`, the session's state and the UI built. Each test either calls
 * StartGame or adds an App object and steps frames with RunUntil until a given log line appears,
 * then checks how far start-up got. Some tests stop the server part way to reach the offline and
 * reconnect paths. All tests share the static Session, Profile and PlayerLoop, so they sit in the
 * game collection, which xUnit runs one test at a time.
 */
using System;
using System.IO;
using com.torvinex.wolf.config;
using gameserver;
using raksha;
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
	public class StartupTests : GameTest
	{
		/// <summary>
		/// Every test needs the server up before the game starts; tests that stop it do so only
		/// after it has served the start.
		/// </summary>
		public StartupTests()
		{
			StartServer();
		}

		[Fact]
		public void StartUpReachesTheHomeWorldAgainstTheServer()
		{
			// The two task lines show the connect and sync steps ran to their end; online status
			// and a non-empty world then show the sync left a usable session.
			StartGame();

			Assert.Contains(log, l => l.Contains("Finished task ConnectTask"));
			Assert.Contains(log, l => l.Contains("Finished task SyncLoadingTask"));
			Assert.True(Session.Instance.Network.IsOnline());
			Assert.NotEmpty(Profile.World.Entities.Entities);
		}

		[Fact]
		public void TheLoadingOverlayShowsHowFarTheStartHasGot()
		{
			// Adds App alone instead of calling StartGame, so the test can halt at the frame where
			// ConnectTask finishes, while the loading overlay is still showing.
			new GameObject("App").AddComponent<App>();
			RunUntil(() => log.Exists(l => l.Contains("Finished task ConnectTask")));

			YodoLoadUI loading = GameObject.Find("Persisted UI").GetComponentInChildren<YodoLoadUI>();
			// Allows only 1% to 99%, so start-up has moved but not ended: 35% matches, while 0%
			// and 100% do not.
			Assert.Matches("^[1-9][0-9]?%$", loading.loadText.text);
			Assert.Equal("load-1", loading.loadSprite.spriteName);
		}

		[Fact]
		public void TouchStaysOffWhileTheHomeWorldLoads()
		{
			new GameObject("App").AddComponent<App>();
			RunUntil(() => log.Exists(l => l.Contains("Using canvas config")));

			Assert.False(RootUI.Instance.TouchControlsEnabled);
		}

		[Fact]
		public void ASyncWithoutAServerTakesTheOfflinePath()
		{
			new GameObject("App").AddComponent<App>();
			// The server is stopped only once SyncLoadingTask is running, so the failure lands on
			// the sync rather than on the first connect.
			RunUntil(() => log.Exists(l => l.Contains("Running task SyncLoadingTask")));
			server.Stop();
			RunUntil(() => log.Exists(l => l.Contains("Could not connect to server")));

			Assert.False(Session.Instance.CommsLoginFinished);
		}

		[Fact]
		public void ALostServerIsToldOnceWhileTheGameTriesToReconnect()
		{
			StartGame();
			server.Stop();
			// Waits for at least three failed connects; exactly one BasicDialog, counting inactive
			// ones through the true argument, shows the repeated failures did not each add a
			// dialog.
			RunUntil(() => log.FindAll(l => l.Contains("Could not connect to server")).Count >= 3);

			Assert.Single(RootUI.Instance.GetComponentsInChildren<BasicDialog>(true));
		}

		[Fact]
		public void TheConfigTheServerSentLoadsFromTheCacheOnTheNextStart()
		{
			// Copies the shipped .bytes configs and rewrites gameconfig with version server-2, so
			// a cached copy can be told apart from the shipped one.
			string folder = Directory.CreateTempSubdirectory("comms-configs").FullName;
			foreach (string file in Directory.GetFiles(Path.Combine(Resources.Folder, "configs"), "*.bytes"))
			{
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			GameConfig newer = ProtoInput.FromBytes<GameConfig>(File.ReadAllBytes(Path.Combine(Resources.Folder, "configs", "gameconfig.bytes")), new RakshaRoot());
			newer.version = "server-2";
			File.WriteAllBytes(Path.Combine(folder, "gameconfig.bytes"), newer.ToBytes());
			server.Stop();
			// Serves the rewritten folder on the same port, so the first start receives server-2.
			server = new GameServer(server.Port, Path.Combine(AppContext.BaseDirectory, "StartingPlayer.json"), folder);
			server.Start();
			StartGame();
			// Destroying the session and resetting the player loop lets a second start run in the
			// same process.
			Session.Instance.Destroy();
			PlayerLoop.Reset();

			StartGame();

			// The second start must name the cached server-2 config and report no expiry.
			Assert.Contains(log, l => l.Contains("Loaded cached GameConfig server-2"));
			Assert.DoesNotContain(log, l => l.Contains("has expired"));
		}

		[Fact]
		public void TheOfflineStartReachesHomeFromTheSavedProfileWithTheServerStopped()
		{
			// A normal online start comes first, so a profile exists for the offline start; its
			// Clide is kept for the later check.
			StartGame();
			string clide = Profile.Clide;
			server.Stop();

			new GameObject("OfflineLogin").AddComponent<OfflineLogin>();
			// `log.Contains` here needs the whole line to match exactly, unlike the substring
			// checks elsewhere, and the home land must also be the current scene.
			RunUntil(() => log.Contains("[load] Session starting without a server") && Session.Instance.Scenes.AtHomeLand());

			Assert.Contains(log, l => l.Contains("Populating from offline"));
			Assert.Equal(clide, Profile.Clide);
		}

		[Fact]
		public void ASavedProfileLoadsBack()
		{
			// Saves the played profile and loads it into a new UserProfile; the same Clide and
			// entity count show the world survives the round trip.
			StartGame();
			UserProfile played = Profile;
			played.Save();

			UserProfile loaded = new UserProfile();
			loaded.Load(false);

			Assert.Equal(played.Clide, loaded.Clide);
			Assert.Equal(played.World.Entities.Entities.Count, loaded.World.Entities.Entities.Count);
		}
	}
}
