using com.torvinex.wolf.push;
using UnityEngine;

/// <summary>
/// The object native plug-ins send their messages to (by its name), kept for the whole run.
/// </summary>
public class PluginListener : MonoBehaviour
{
	private static PluginListener instance;

	public static PluginListener Instance
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("PluginListener");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<PluginListener>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Asks the platform to register this device for push notifications.
	/// </summary>
	public void RegisterForPush()
	{
		Logger.InfoCh(LogChannels.Plugins, "Registering for push notifications");
		PushNotificationUtils.RegisterForRemoteNotification();
	}
}
