namespace Simplicity.UI.XF.IDependencies
{
    /// <summary>
    /// The platform's push notifications, resolved through the DependencyService.
    /// </summary>
    public interface IPushNotificationService
    {
        /// <summary>
        /// Registers the device for push notifications.
        /// </summary>
        void RegisterPushNotification();

        /// <summary>
        /// Whether the user allows the app's notifications.
        /// </summary>
        bool AreNotificationsEnabled();

        /// <summary>
        /// Name of the mobile network carrier.
        /// </summary>
        string GetCarrierName();
    }
}
