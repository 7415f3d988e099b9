/*
 * Result of a phone number check, holding only whether it is valid.
 */
namespace PriroTix.UI.Models
{
    public class PhoneValidationResponse
    {
        public bool IsPhoneNumberValid { get; set; }
    }
}
