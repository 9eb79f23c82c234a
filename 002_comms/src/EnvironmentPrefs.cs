using UnityEngine;

/// <summary>
/// PlayerPrefs kept apart per environment (see AppConfig), so signing in to another environment
/// does not reuse this one's account.
/// </summary>
public static class EnvironmentPrefs
{
	public static string environment
	{
		get { return AppConfig.Selected().name; }
	}

	private static string Key(string key)
	{
		return environment + "." + key;
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(Key(key), defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(Key(key), value);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(Key(key), value);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(Key(key));
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
