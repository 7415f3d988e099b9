/*
 * Content of a push notification: title, body, icon, sound, and an action name with its parameters
 * as strings.
 */
using System;
namespace PriroTix.UI.Models
{
    public class PushNotificationMessage
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public string Icon { get; set; }
        public string Sound { get; set; }
        public string Action { get; set; }
        public string ActionParameters { get; set; }
    }
}
