using Simplicity.Internationalization.Telephony;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes an empty value or a number that its country's dialling rules accept; a number
    /// without a country code is read as one of PhoneNumber.DefaultCountry (set at start-up).
    /// </summary>
    public class IsValidPhoneNumberRule : IValidationRule<string>
    {
        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            return IsAccepted(new PhoneNumber(null, value));
        }

        /// <summary>Whether a non-empty number passes the rule.</summary>
        protected virtual bool IsAccepted(PhoneNumber phoneNumber)
        {
            return phoneNumber.CountryPhoneInfo.IsValid(phoneNumber);
        }
    }
}
