using System;
using com.torvinex.network;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The environment the app talks to, from the resource "AppConfig" (JSON with these fields). The
/// environment variable GAME_SERVER_PORT, when set, gives the server's port instead.
/// </summary>
public class AppConfig
{
	/// <summary>
	/// The device kind sent when registering for push notifications.
	/// </summary>
	public const string DEVICE_TYPE = "ios";

	private const string PortVariable = "GAME_SERVER_PORT";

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

	/// <summary>
	/// The remote log service's host and port.
	/// </summary>
	public string logHost = "";

	public int logPort = 0;

	/// <summary>
	/// The game server's gateway.
	/// </summary>
	public NetworkConfig networkConfig = new NetworkConfig();

	public static AppConfig Selected()
	{
		if (selected == null)
		{
			TextAsset asset = Resources.Load<TextAsset>("AppConfig");
			selected = asset != null ? JsonReader.Deserialize<AppConfig>(asset.text) : new AppConfig();
			int port;
			if (int.TryParse(Environment.GetEnvironmentVariable(PortVariable), out port))
			{
				selected.networkConfig.port = port;
			}
		}
		return selected;
	}
}
