using Simplicity.Internationalization.Telephony;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes an empty value or a valid number that is a mobile number where the country's rules
    /// can tell mobiles apart.
    /// </summary>
    public class IsValidMobileNumberRule : IValidationRule<string>
    {
        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            var phoneNumber = new PhoneNumber(null, value);
            return phoneNumber.CountryPhoneInfo.IsValid(phoneNumber) && (!phoneNumber.SupportsIsMobileNumber() || phoneNumber.IsMobileNumber());
        }
    }
}
