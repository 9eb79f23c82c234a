using System;
using System.IO;
using gameserver;
using logservice;
using UnityEngine;

namespace start
{
	/// <summary>
	/// Does what the Unity player does for the start scene, and no more: starts the game server
	/// stand-in on 127.0.0.1 at the port AppConfig names (Resources/AppConfig.json, or the
	/// environment variable GAME_SERVER_PORT), with the game's configs to hand out, and the log
	/// service stand-in at AppConfig's log port; points the resources and persistent data folders
	/// at the game's, creates the start object (App, or with the argument "offline" the debug
	/// scene's OfflineLogin) and runs the frame loop in real time until stopped (Ctrl+C).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string root = FindRoot();
			if (root == null)
			{
				Console.Error.WriteLine("Run from the project's folder: 002_comms/Resources was not found.");
				return 1;
			}
			Resources.Folder = Path.Combine(root, "002_comms", "Resources");
			Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");

			int port = AppConfig.Selected().networkConfig.port;
			GameServer server = new GameServer(port, Path.Combine(AppContext.BaseDirectory, "StartingPlayer.json"), Path.Combine(Resources.Folder, "configs"));
			server.Start();
			Console.WriteLine("Game server stand-in on 127.0.0.1:" + server.Port);
			LogService logService = new LogService(AppConfig.Selected().logPort);
			logService.Start();
			Console.WriteLine("Log service stand-in on 127.0.0.1:" + logService.Port);

			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				Application.Quit();
			};

			if (args.Length > 0 && args[0] == "offline")
			{
				new GameObject("OfflineLogin").AddComponent<OfflineLogin>();
			}
			else
			{
				new GameObject("App").AddComponent<App>();
			}
			PlayerLoop.Realtime = true;
			PlayerLoop.Run();

			logService.Stop();
			server.Stop();
			return 0;
		}

		/// <summary>
		/// The project's folder: the working folder or one above the program.
		/// </summary>
		private static string FindRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					if (Directory.Exists(Path.Combine(dir.FullName, "002_comms", "Resources")))
					{
						return dir.FullName;
					}
				}
			}
			return null;
		}
	}
}
