namespace com.torvinex.wolf.push
{
    /// <summary>
    /// Provides utilities that manage our push notification.
    /// </summary>
    public static class PushNotificationUtils
    {
        /// <summary>
        /// Stays null until a platform implementation is assigned; until then the methods below do
        /// nothing.
        /// </summary>
        public static IPlatformPushNotification Instance = null;

        // Registers to receive remote notifications.
        // This needs to get called at least once after a user allows push permission in a fresh install
        // to register the device. iOS specific method that generates call to AppDelegate's method with same name.
        public static void RegisterForRemoteNotification()
        {
            if (Instance != null)
            {
                Instance.RegisterForRemoteNotification();
            }
        }

        // this should ask for push when the conditions are true
        // try to only let this be called once
        public static void MaybeFirstTimeAskForPushNotification()
        {
            if (Instance != null)
            {
                Instance.MaybeFirstTimeAskForPushNotification();
            }
        }

        // this should ask for push when the conditions are true
        // try to only let this be called once
        public static void NewDeviceAskForPushNotification()
        {
            if (Instance != null)
            {
                Instance.NewDeviceAskForPushNotification();
            }
        }

        public static void FirstTimeAskForPushNotification()
        {
            if (Instance != null)
            {
                Instance.FirstTimeAskForPushNotification();
            }
        }
        public static bool CanRememberThatWeRegisteredForPushOnThisDevice()
        {
            // With no platform instance this returns true, not false.
            return Instance == null || Instance.CanRememberThatWeRegisteredForPushOnThisDevice();
        }
    }
}
