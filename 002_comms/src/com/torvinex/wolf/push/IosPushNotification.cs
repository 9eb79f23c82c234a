using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.iOS;

namespace com.torvinex.wolf.push
{
	/// <summary>
	/// Push notifications through the device's notification service: the player is asked once, and
	/// the device token of a player who said yes is registered with the server.
	/// </summary>
	public class IosPushNotification : IPlatformPushNotification
	{
		private const string PREF_REGISTERED_ON_DEVICE = "PushRegisteredOnDevice";
		private const string PREF_ASKED_FIRST_TIME = "PushAskedFirstTime";

		/// <summary>
		/// How long to wait for the device token before giving up until the next registration.
		/// </summary>
		private const float TOKEN_WAIT_SECONDS = 30f;

		private bool registering = false;

		public bool CanRememberThatWeRegisteredForPushOnThisDevice()
		{
			return PlayerPrefs.GetInt(PREF_REGISTERED_ON_DEVICE, 0) == 1;
		}

		public void FirstTimeAskForPushNotification()
		{
			BasicDialog dialog = null;
			var data = new BasicDialog.DialogData();
			data.Headline = Lang.Tran("push-ask-title", "Notifications");
			data.Body = Lang.Tran("push-ask-body", "Would you like to be told when your buildings and troops are ready?");
			data.Buttons = new Dictionary<string, Action> {
				{ Lang.Tran("button-push-later", "Not now"), delegate {
					dialog.Close();
					Session.Instance.Profile.DismissPushNotification();
				} },
				{ Lang.Tran("button-push-yes", "Yes"), delegate {
					dialog.Close();
					Session.Instance.Profile.ConfirmPushNotification();
					RegisterForRemoteNotification();
				} }
			};
			dialog = BasicDialog.Show(data);
		}

		/// <summary>
		/// Asks once per device, and never a player who has said yes before.
		/// </summary>
		public void MaybeFirstTimeAskForPushNotification()
		{
			if (PlayerPrefs.GetInt(PREF_ASKED_FIRST_TIME, 0) == 1 || !Session.HasProfile || Session.Instance.Profile.HasConfirmedPushRegistrationBefore())
			{
				return;
			}
			PlayerPrefs.SetInt(PREF_ASKED_FIRST_TIME, 1);
			PlayerPrefs.Save();
			FirstTimeAskForPushNotification();
		}

		/// <summary>
		/// The player said yes on another device: this one registers too.
		/// </summary>
		public void NewDeviceAskForPushNotification()
		{
			RegisterForRemoteNotification();
		}

		/// <summary>
		/// Only for a player whose last answer was yes; the token goes to the server once the device
		/// has it, and the device remembers that it registered once the server has it.
		/// </summary>
		public void RegisterForRemoteNotification()
		{
			if (registering || !Session.HasProfile || !Session.Instance.Profile.LastTimeWeAskedUserConfirmedPushRegistration())
			{
				return;
			}
			registering = true;
			Logger.InfoCh(LogChannels.Notification, "Registering for remote notifications");
			NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound, true);
			Session.Instance.StartCoroutine(SendDeviceTokenWhenRegistered());
		}

		private IEnumerator SendDeviceTokenWhenRegistered()
		{
			float giveUpAt = Time.realtimeSinceStartup + TOKEN_WAIT_SECONDS;
			while (NotificationServices.deviceToken == null && Time.realtimeSinceStartup < giveUpAt)
			{
				yield return null;
			}
			registering = false;
			byte[] token = NotificationServices.deviceToken;
			if (token == null)
			{
				Logger.WarnCh(LogChannels.Notification, "No device token for remote notifications");
				yield break;
			}
			string deviceToken = BitConverter.ToString(token).Replace("-", string.Empty).ToLower();
			comms.RegisterDeviceCommand.CreateAndEnqueue(deviceToken, delegate {
				PlayerPrefs.SetInt(PREF_REGISTERED_ON_DEVICE, 1);
				PlayerPrefs.Save();
			});
		}
	}
}
