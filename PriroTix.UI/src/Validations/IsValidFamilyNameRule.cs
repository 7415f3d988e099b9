namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Same rule as the given name: letters, spaces, hyphens, apostrophes and full stops.
    /// </summary>
    public class IsValidFamilyNameRule : IValidationRule<string>
    {
        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(string value)
        {
            return string.IsNullOrEmpty(value) || IsValidGivenNameRule.Name.IsMatch(value);
        }
    }
}
