using System.Linq;
using static PriroTix.UI.Core.Config;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes an empty value or a post code of exactly AppSettings.PostCodeRequiredNumberOfDigits
    /// digits.
    /// </summary>
    public class IsValidPostCodeRule : IValidationRule<string>
    {
        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(string value)
        {
            return string.IsNullOrEmpty(value) || (value.All(char.IsDigit) && value.Length == AppSettings.PostCodeRequiredNumberOfDigits);
        }
    }
}
