/*
 * Carries the signed-in session: the token with its expiry and receipt times, profile and card
 * identifiers, contact details, push opt-in, join date, and when an optional update prompt was
 * last shown. TokenExpired checks the expiry against the clock that matches its DateTimeKind.
 */
using System;
namespace PriroTix.UI.Models
{
    public class ApplicationState
    {
        public ApplicationState()
        {
        }
        public string Token { get; set; }
        public DateTime TokenExpiry { get; set; }
        public DateTime TokenReceived { get; set; }
        public string ProfileID { get; set; }
        public string CardNumber { get; set; }
        public decimal LastKnownBalance { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNumber { get; set; }
        public string DeviceID { get; set; }
        public bool? PushOptIn { get; set; }
        public string Country { get; set; }
        public bool TokenExpired
        {
            get
            {
                // A Utc expiry is compared with UtcNow, and any other kind with local Now. The
                // default expiry of DateTime.MinValue therefore always reports expired.
                if (this.TokenExpiry.Kind == DateTimeKind.Utc)
                {
                    return this.TokenExpiry < DateTime.UtcNow;
                }
                else
                {
                    return this.TokenExpiry < DateTime.Now;
                }
            }
        }
        public DateTime? JoinDate { get; set; }

        public DateTime LastOptionalVersionUpdatePromptedOn { get; set; }

        public string LastOptionalUpdateVersionNumber { get; set; }
    }
}
