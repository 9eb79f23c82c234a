/*
 * Finds the project folder by climbing from the test binaries' folder to the first folder that
 * holds Game.sln.
 */
using System;
using System.IO;

namespace Comms.Tests
{
	internal static class TestFolders
	{
		/// <summary>
		/// The project's folder (the one holding Game.sln).
		/// </summary>
		public static string Root
		{
			get
			{
				// Each step moves to the parent until the drive root, whose Parent is null; the
				// throw below follows when no level has Game.sln.
				for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				{
					if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
					{
						return dir.FullName;
					}
				}
				throw new DirectoryNotFoundException("Game.sln");
			}
		}
	}
}
