using Simplicity.Internationalization.Telephony;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes an empty value or a valid number that is a mobile number where the country's rules
    /// can tell mobiles apart.
    /// </summary>
    public class IsValidMobileNumberRule : IsValidPhoneNumberRule
    {
        protected override bool IsAccepted(PhoneNumber phoneNumber)
        {
            return base.IsAccepted(phoneNumber) && (!phoneNumber.SupportsIsMobileNumber() || phoneNumber.IsMobileNumber());
        }
    }
}
