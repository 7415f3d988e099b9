using System.Text.RegularExpressions;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes an empty value (IsNotNullOrEmptyRule reports those) or one address of the form
    /// name@domain.tld.
    /// </summary>
    public class IsValidEmailRule : IValidationRule<string>
    {
        private static readonly Regex m_Email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(string value)
        {
            return string.IsNullOrEmpty(value) || m_Email.IsMatch(value);
        }
    }
}
