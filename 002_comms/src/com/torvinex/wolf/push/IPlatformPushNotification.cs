namespace com.torvinex.wolf.push
{
	/// <summary>
	/// Platform specific functionality for register and receiving push
	/// notifications.
	/// </summary>
	public interface IPlatformPushNotification
	{
		/// <summary>
		/// Unity doesn't give a flag so we can remember that we have Already Asked for push auth, 
		/// so do this once
		/// and then remember
		/// </summary>
		bool CanRememberThatWeRegisteredForPushOnThisDevice();

		/// <summary>
		/// Askt the user to agree to push notifications the first time.
		/// There is also a wrapper around this function that will be more convenient, but calls into this one.
		/// </summary>
		void FirstTimeAskForPushNotification();

		/// <summary>
		/// Similar to FirstTimeAskForPushNotification but this will only execute once 
		/// and will remember that it had already ran.
		/// </summary>
		void MaybeFirstTimeAskForPushNotification();

		/// <summary>
		/// We need to ask for push each time we see this device for the first time
		/// (server loses token).
		/// </summary>
		void NewDeviceAskForPushNotification();

		/// <summary>
		/// Ask the OS or Operating system to register a device token on our servers for remote notification.
		/// </summary>
		void RegisterForRemoteNotification();
	}
}
