using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The environment the app talks to, from the resource "AppConfig" (JSON with these fields).
/// </summary>
public class AppConfig
{
	/// <summary>
	/// The device kind sent when registering for push notifications.
	/// </summary>
	public const string DEVICE_TYPE = "ios";

	private static AppConfig selected;

	/// <summary>
	/// The environment's name; prefs saved per environment are kept under it.
	/// </summary>
	public string name = "";

	/// <summary>
	/// Sent with each batch so the server can tell environments apart.
	/// </summary>
	public string group = "";

	/// <summary>
	/// The environment named in remote logs.
	/// </summary>
	public string logEnv = "";

	public static AppConfig Selected()
	{
		if (selected == null)
		{
			TextAsset asset = Resources.Load<TextAsset>("AppConfig");
			selected = asset != null ? JsonReader.Deserialize<AppConfig>(asset.text) : new AppConfig();
		}
		return selected;
	}
}
