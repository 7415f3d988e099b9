using System.Text.RegularExpressions;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes an empty value or a name made of letters, spaces, hyphens, apostrophes and full
    /// stops.
    /// </summary>
    public class IsValidGivenNameRule : IValidationRule<string>
    {
        internal static readonly Regex Name = new Regex(@"^[\p{L}\p{M}][\p{L}\p{M} '.-]*$");

        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(string value)
        {
            return string.IsNullOrEmpty(value) || Name.IsMatch(value);
        }
    }
}
