using System.Collections.Generic;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Settings kept on this device (in PlayerPrefs), whatever account plays on it.
/// </summary>
public static class DeviceSettings
{
	public enum SocialStatus
	{
		Unknown = 0,
		LoginEnabled = 1,
		LoginDisabled = 2
	}

	private const int MaxRecentUsernames = 5;

	public static SocialStatus GameCenterStatus
	{
		get { return (SocialStatus)PlayerPrefs.GetInt("social-gamecenter", (int)SocialStatus.Unknown); }
		set { SetInt("social-gamecenter", (int)value); }
	}

	public static SocialStatus GooglePlayStatus
	{
		get { return (SocialStatus)PlayerPrefs.GetInt("social-googleplay", (int)SocialStatus.Unknown); }
	}

	public static SocialStatus AndroidCNStatus
	{
		get { return (SocialStatus)PlayerPrefs.GetInt("social-androidcn", (int)SocialStatus.Unknown); }
		set { SetInt("social-androidcn", (int)value); }
	}

	public static SocialStatus FacebookStatus
	{
		get { return (SocialStatus)PlayerPrefs.GetInt("social-facebook", (int)SocialStatus.Unknown); }
		set { SetInt("social-facebook", (int)value); }
	}

	public static LoginBy AuthLoginBy
	{
		get { return (LoginBy)PlayerPrefs.GetInt("auth-loginby", (int)LoginBy.ANONYMOUS); }
		set { SetInt("auth-loginby", (int)value); }
	}

	/// <summary>
	/// The language the player chose, else English.
	/// </summary>
	public static string Language
	{
		get { return PlayerPrefs.GetString("language", "en"); }
		set { SetString("language", value); }
	}

	public static bool LanguageChanged
	{
		get { return PlayerPrefs.GetInt("language-changed", 0) != 0; }
		set { SetInt("language-changed", value ? 1 : 0); }
	}

	/// <summary>
	/// Empty until worked out from the device locale.
	/// </summary>
	public static string Country
	{
		get { return PlayerPrefs.GetString("country", string.Empty); }
		set { SetString("country", value); }
	}

	public static string EarlyAccessCode
	{
		get { return PlayerPrefs.GetString("early-access-code", null); }
		set { SetString("early-access-code", value); }
	}

	public static float MusicVolume
	{
		get { return PlayerPrefs.GetFloat("music-volume", 1f); }
		set { SetFloat("music-volume", value); }
	}

	public static float SfxVolume
	{
		get { return PlayerPrefs.GetFloat("sfx-volume", 1f); }
		set { SetFloat("sfx-volume", value); }
	}

	/// <summary>
	/// When the player registered (server time, ms), as the last sync said.
	/// </summary>
	public static long RegistrationTimestamp
	{
		get
		{
			long value;
			return long.TryParse(PlayerPrefs.GetString("registration-timestamp", "0"), out value) ? value : 0;
		}
		set { SetString("registration-timestamp", value.ToString()); }
	}

	public static FactionConfig LastFaction
	{
		set { SetString("last-faction", value != null ? value.id : null); }
	}

	/// <summary>
	/// The campaign level that a debug attack on one's own village uses.
	/// </summary>
	public static string SavedVillageName
	{
		get { return PlayerPrefs.GetString("saved-village", Config.GetDefaultVillageId()); }
	}

	public static bool ChatNotificationBubble
	{
		get { return PlayerPrefs.GetInt("chat-notification-bubble", 1) != 0; }
	}

	/// <summary>
	/// Debug: no server; commands are answered on the device.
	/// </summary>
	public static bool MockedComms
	{
		get { return PlayerPrefs.GetInt("debug-mocked-comms", 0) != 0; }
	}

	/// <summary>
	/// Debug: sign in as the device, not through a social account.
	/// </summary>
	public static bool DevLogin
	{
		get { return PlayerPrefs.GetInt("debug-dev-login", 0) != 0; }
	}

	/// <summary>
	/// Debug: every requirement counts as met.
	/// </summary>
	public static bool SkipReqs
	{
		get { return PlayerPrefs.GetInt("debug-skip-reqs", 0) != 0; }
	}

	public static bool DebugTroops
	{
		get { return PlayerPrefs.GetInt("debug-troops", 0) != 0; }
	}

	public static bool ShowPerformance
	{
		get { return PlayerPrefs.GetInt("debug-show-performance", 0) != 0; }
	}

	/// <summary>
	/// Keeps the last few usernames signed in with, newest first.
	/// </summary>
	public static void AddRecentUsername(string username)
	{
		if (string.IsNullOrEmpty(username))
		{
			return;
		}
		List<string> names = new List<string>(PlayerPrefs.GetString("recent-usernames", string.Empty).Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
		names.Remove(username);
		names.Insert(0, username);
		if (names.Count > MaxRecentUsernames)
		{
			names.RemoveRange(MaxRecentUsernames, names.Count - MaxRecentUsernames);
		}
		SetString("recent-usernames", string.Join("\n", names.ToArray()));
	}

	private static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	private static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.Save();
	}

	private static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
}
