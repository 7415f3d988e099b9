using System.Globalization;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Passes a value that reads as a number of zero or more in the current culture.
    /// </summary>
    public class IsValidAmountRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(T value)
        {
            return decimal.TryParse(value?.ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out decimal amount) && amount >= 0;
        }
    }
}
