using UnityEngine;

/// <summary>
/// The game's sound: events by name, music by piece, and the player's settings. Nothing is
/// played on this player (it has no audio); what would play is noted on the audio channel.
/// </summary>
public static class Sound
{
	public enum Music
	{
		TroopSelect,
		Spaceship,
		Visit
	}

	private static Music? currentMusic;

	private static float musicVolume = 1f;

	private static float sfxVolume = 1f;

	public static bool MusicEnabled
	{
		get { return PlayerPrefs.GetInt("sound-music", 1) != 0; }
		set
		{
			PlayerPrefs.SetInt("sound-music", value ? 1 : 0);
			Logger.DebugCh(LogChannels.Audio, "Music " + (value ? "on" : "off"));
		}
	}

	public static bool SfxEnabled
	{
		get { return PlayerPrefs.GetInt("sound-sfx", 1) != 0; }
	}

	/// <summary>
	/// Sets the sound effects switch and tells every sound source.
	/// </summary>
	public static void SetAndBroadcastSfxSetting(bool enabled)
	{
		PlayerPrefs.SetInt("sound-sfx", enabled ? 1 : 0);
		Logger.DebugCh(LogChannels.Audio, "Sound effects " + (enabled ? "on" : "off"));
	}

	public static void SetMusicVolume(float volume)
	{
		musicVolume = Mathf.Clamp01(volume);
	}

	public static void SetSfxVolume(float volume)
	{
		sfxVolume = Mathf.Clamp01(volume);
	}

	/// <summary>
	/// Loads the interface's sound effects (none on this player).
	/// </summary>
	public static void LoadUISFX()
	{
		Logger.DebugCh(LogChannels.Audio, "UI sound effects loaded");
	}

	public static void PostEvent(string eventName, GameObject source = null, bool stopOthers = false)
	{
		if (string.IsNullOrEmpty(eventName) || !SfxEnabled || sfxVolume <= 0f)
		{
			return;
		}
		Logger.DebugCh(LogChannels.Audio, "Sound " + eventName + (source ? " on " + source.name : string.Empty));
	}

	/// <summary>
	/// The event named by the prefix followed by the suffix, e.g. "tank" and "_death".
	/// </summary>
	public static void PostPrefixed(string prefix, string suffix)
	{
		if (!string.IsNullOrEmpty(prefix))
		{
			PostEvent(prefix + suffix);
		}
	}

	public static void PostStopEvent(string eventName, GameObject source)
	{
		Logger.DebugCh(LogChannels.Audio, "Stop sound " + eventName);
	}

	public static void SwitchMusic(Music music)
	{
		if (currentMusic == music)
		{
			return;
		}
		currentMusic = music;
		if (MusicEnabled && musicVolume > 0f)
		{
			Logger.DebugCh(LogChannels.Audio, "Music " + music);
		}
	}

	public static void StopMusic()
	{
		currentMusic = null;
	}
}
