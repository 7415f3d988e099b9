/*
 * Extends DeviceInfoModel with device and profile IDs, the push token and the notification service
 * provider.
 */
namespace PriroTix.UI.Models
{
    public class PushRegistrationModel : DeviceInfoModel
    {
        public string DeviceID { get; set; }
        public string ProfileID { get; set; }

        public string DeviceToken { get; set; }
        public string NotificationServiceProvider { get; set; }
    }
}
