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
	/// A game started against the game server stand-in, with the means to press its screens'
	/// buttons through the NGUI stand-in and to look at their widgets and at what the server got.
	/// </summary>
	public abstract class ScreenTestBase : IDisposable
	{
		protected readonly GameServer server;
		protected readonly List<string> log = new List<string>();

		protected ScreenTestBase()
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
			RunFrames(5);
		}

		public virtual void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			lock (log)
			{
				File.WriteAllLines(Path.Combine(Path.GetTempPath(), "screen-test-log.txt"), log);
			}
			if (RootUI.HasInstance())
			{
				RootUI.Instance.CloseAllDialogs();
				RunUntil(() => RootUI.Instance.GetComponentsInChildren<SABaseDialog>(true).Length == 0);
			}
			if (Session.Exists)
			{
				Session.Instance.Destroy();
			}
			PlayerLoop.Reset();
			server.Stop();
		}

		protected static UserProfile Profile
		{
			get { return Session.Instance.Profile; }
		}

		/// <summary>
		/// The last request of the kind the server received from the player, once the answer to it
		/// has come back.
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
			RunUntil(() => Session.Instance.Network.Status == WolfNetwork.WolfNetworkStatus.Queueing);
			return found;
		}

		protected Player Me
		{
			get { return server.Players.FindByClide(Profile.Clide); }
		}

		/// <summary>
		/// Presses the object as NGUI does when it is clicked.
		/// </summary>
		protected void Click(GameObject target)
		{
			Assert.True(target.activeInHierarchy, target.name + " is not shown");
			UICamera.Notify(target, "OnClick", null);
			RunFrames(2);
		}

		protected void Click(Component root, string path)
		{
			Click(Find(root, path));
		}

		protected static GameObject Find(Component root, string path)
		{
			Transform found = root.transform.Find(path);
			Assert.True(found != null, root.name + " has no " + path);
			return found.gameObject;
		}

		protected static string Label(Component root, string path)
		{
			return Find(root, path).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// The dialog on top, which must be of the type.
		/// </summary>
		protected static T Current<T>() where T : SABaseDialog
		{
			SABaseDialog current = RootUI.Instance.GetCurrentDialog();
			Assert.True(current is T, "the dialog on top is " + (current == null ? "none" : current.GetType().Name) + ", not " + typeof(T).Name);
			return (T)current;
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			lock (log)
			{
				log.Add("[" + type + "] " + condition + (type == LogType.Exception || type == LogType.Error ? " " + stackTrace : string.Empty));
			}
		}

		protected void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(1);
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
				if (clock.Elapsed > TimeSpan.FromSeconds(20))
				{
					string dump = Path.Combine(Path.GetTempPath(), "screen-test-log.txt");
					lock (log)
					{
						File.WriteAllLines(dump, log);
					}
					Assert.Fail("timed out (log in " + dump + "); last log lines: " + string.Join(" | ", log.GetRange(Math.Max(0, log.Count - 6), Math.Min(6, log.Count))));
				}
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
