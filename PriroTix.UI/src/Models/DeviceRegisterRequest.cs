/*
 * Data for registering a device for push notifications. It pairs a profile ID and a device ID with
 * hardware and OS details, the push token and the name of the notification service provider.
 */
namespace PriroTix.UI.Models
{
    public class DeviceRegisterRequest
    {
        public string ProfileID { get; set; }
        public string DeviceID { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public string VersionString { get; set; }
        public string Platform { get; set; }
        public string Idiom { get; set; }
        public string DeviceType { get; set; }
        public string Token { get; set; }
        public string NotificationServiceProvider { get; set; }
    }
}
