using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the name of the screen the app is on in a file, so that after a crash the next start can
/// tell where it happened.
/// </summary>
public static class AppCrashDetection
{
	private const string FileName = "app_screen.txt";

	public static void MarkAppScreen(string screen)
	{
		try
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), screen ?? string.Empty);
		}
		catch (IOException e)
		{
			Logger.WarnCh("UI", "AppCrashDetection: could not mark screen " + screen + ": " + e.Message);
		}
	}
}
