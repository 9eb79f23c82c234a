// Stands in for the Unity engine's iOS remote notifications: no push service is reached; registering gives this device a token of its own, kept in a file.
using System;
using System.IO;

namespace UnityEngine.iOS
{
	[Flags]
	public enum NotificationType
	{
		None = 0,
		Badge = 1,
		Sound = 2,
		Alert = 4
	}

	public static class NotificationServices
	{
		const string TokenFile = "DeviceToken.bin";

		static byte[] token;

		/// <summary>Null until registering for remote notifications has given the device a token.</summary>
		public static byte[] deviceToken
		{
			get { return token; }
		}

		public static void RegisterForNotifications(NotificationType notificationTypes, bool registerForRemote)
		{
			if (!registerForRemote)
			{
				return;
			}
			string file = Path.Combine(Application.persistentDataPath, TokenFile);
			if (File.Exists(file))
			{
				token = File.ReadAllBytes(file);
			}
			else
			{
				byte[] made = new byte[32];
				Guid.NewGuid().ToByteArray().CopyTo(made, 0);
				Guid.NewGuid().ToByteArray().CopyTo(made, 16);
				File.WriteAllBytes(file, made);
				token = made;
			}
		}
	}
}
