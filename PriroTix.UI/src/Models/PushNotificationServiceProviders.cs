using System.Runtime.Serialization;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Push notification service providers
    /// </summary>
    public enum PushNotificationServiceProviders
    {
        /// <summary>
        /// Only these EnumMember strings are serialized when a string converter is applied.
        /// </summary>
        [EnumMember(Value = "fcm")]
        FCM,

        /// <summary>
        /// Windows 8, WP8 (XAML and HTML), WP7
        /// </summary>
        [EnumMember(Value = "mpns")]
        MPNS,

        /// <summary>
        /// Windows 10, Windows8.1
        /// </summary>
        [EnumMember(Value = "wns")]
        WNS,

        [EnumMember(Value = "apns")]
        APNS,
    }
}
