using System.Collections.Generic;

namespace PriroTix.UI.Validations
{
    /// <summary>
    /// Fails a null or empty string, a null value and a value type left at its default (e.g. an
    /// unset DateTime).
    /// </summary>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public ValidationType ValidationType { get; set; }

        public bool Check(T value)
        {
            if (value is string text)
            {
                return !string.IsNullOrEmpty(text);
            }

            return !EqualityComparer<T>.Default.Equals(value, default(T));
        }
    }
}
