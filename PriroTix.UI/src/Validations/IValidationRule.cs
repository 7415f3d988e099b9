/*
 * Defines a rule that checks a value of type T and carries a message and a flag set of validation
 * kinds.
 */
using System;

namespace PriroTix.UI.Validations
{
    [Flags]
    public enum ValidationType
    {
        None = 0,
        Basic = 1,
        Format = 2,
        /// <summary>
        /// All sets every bit except the sign bit (0x7FFFFFFF), so it covers Basic (1), Format (2)
        /// and any later flag below 2^31.
        /// </summary>
        All = int.MaxValue
    }

    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        ValidationType ValidationType { get; set; }

        bool Check(T value);
    }
}
